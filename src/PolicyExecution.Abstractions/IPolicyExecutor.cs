/*
 * Runs a policy asynchronously against an execution context.
 */
using System.Threading.Tasks;

namespace CalbeTia.ExecutionPolicies
{
    public interface IPolicyExecutor
    {
        Task ExecuteAsync(IPolicyExecutionContext context);
    }
}
