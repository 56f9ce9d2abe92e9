/*
 * Identifies a policy; its Id is the key used to look up the executor.
 */
namespace CalbeTia.ExecutionPolicies
{
    public interface IExecutionPolicy
    {
        string Id { get; }
    }
}
