/*
 * Maps a schema and a policy to the executor that runs it.
 */
namespace CalbeTia.ExecutionPolicies
{
    public interface IPolicyExecutorProvider
    {
        IPolicyExecutor GetExecutor(string schema, IExecutionPolicy policy);
    }
}
