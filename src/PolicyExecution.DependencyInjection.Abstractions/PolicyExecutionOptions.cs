/*
 * Registry for one schema that maps policy Ids to executor types, filled through chained AddPolicy
 * calls.
 */
using System;
using System.Collections.Generic;

namespace CalbeTia.ExecutionPolicies
{
    public class PolicyExecutionOptions
    {
        public IDictionary<string, Type> PolicyExecutorMaps { get; private set; } = new Dictionary<string, Type>();

        public PolicyExecutionOptions AddPolicy<TExecutor>(string policyId) where TExecutor : IPolicyExecutor
        {
            if (string.IsNullOrEmpty(policyId))
            {
                throw new ArgumentNullException(nameof(policyId));
            }

            // Dictionary.Add throws on a repeated policyId, so each Id maps to exactly one
            // executor type per options instance.
            PolicyExecutorMaps.Add(policyId, typeof(TExecutor));

            return this;
        }
    }
}
