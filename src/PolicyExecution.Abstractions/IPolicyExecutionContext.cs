/*
 * Carries the policy that an executor runs against.
 */
namespace CalbeTia.ExecutionPolicies
{
    public interface IPolicyExecutionContext
    {
        IExecutionPolicy Policy { get; set; }
    }
}
