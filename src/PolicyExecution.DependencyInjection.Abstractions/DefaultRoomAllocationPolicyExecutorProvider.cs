/*
 * Resolves the executor for a schema and a policy. The schema names a PolicyExecutionOptions
 * instance, and that instance's map turns the policy Id into an executor type. The type is built
 * with constructor injection from the service provider, then cached. After that, the same instance
 * is reused for that schema and policy Id for as long as this provider lives.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;

namespace CalbeTia.ExecutionPolicies
{
    internal class DefaultRoomAllocationPolicyExecutorProvider : IPolicyExecutorProvider
    {
        private readonly IOptionsMonitor<PolicyExecutionOptions> _optsMonitor;
        private readonly IServiceProvider _sp;
        /// <summary>
        /// Keyed by schema plus policy Id, and lives as long as this provider, so with the scoped
        /// registration each scope builds its own executors.
        /// </summary>
        private readonly ConcurrentDictionary<string, IPolicyExecutor> _cache = new ConcurrentDictionary<string, IPolicyExecutor>();

        public DefaultRoomAllocationPolicyExecutorProvider(IServiceProvider sp,
            IOptionsMonitor<PolicyExecutionOptions> optsMonitor)
        {
            _sp = sp;
            _optsMonitor = optsMonitor;
        }

        public IPolicyExecutor GetExecutor(string schema, IExecutionPolicy policy)
        {
            if (string.IsNullOrWhiteSpace(schema))
                throw new ArgumentException($"'{nameof(schema)}' cannot be null or whitespace", nameof(schema));
            string policyId = policy.Id;
            var opts = _optsMonitor.Get(schema) ?? throw new ArgumentException($"没有与 {schema} 相匹配的策略配置选项!请检查配置是否正确");
            // The lookup uses the map's own comparer, and with the default Dictionary the policy
            // Id match is case-sensitive.
            if (!opts.PolicyExecutorMaps.TryGetValue(policyId, out var executorType))
            {
                throw new Exception("当前无与该策略类型相对应的PolicyExecutorType，请检查是否已经配置!");
            }
            // The NUL separator keeps pairs apart whose plain concatenation would match, such as
            // schema "ab" with policy "c" versus "a" with "bc"; schema "hotel" and policy "p1"
            // give "hotel\0p1".
            string cacheKey = schema + "\0" + policyId;
            if (_cache.TryGetValue(cacheKey, out var executor))
            {
                return executor;
            }
            // Parameters of the executor's constructor are resolved from the provider injected
            // into this class.
            executor = ActivatorUtilities.CreateInstance(_sp, executorType) as IPolicyExecutor;
            // If another call stored an instance after the check above, the update delegate
            // replaces it with this one, and this call returns its own instance.
            return _cache.AddOrUpdate(cacheKey, executor, (string key, IPolicyExecutor old) =>
            {
                return executor;
            });
        }
    }
}
