/*
 * Registers a named PolicyExecutionOptions for the schema, applying the caller's configure action
 * when those options are built, and registers the executor provider as a scoped service.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace CalbeTia.ExecutionPolicies
{
    public static class ServiceCollectionExtensions
    {
        public static void AddPolicyExecution(this IServiceCollection services, string schema, Action<PolicyExecutionOptions> configure = null)
        {
            if (string.IsNullOrEmpty(schema))
                throw new ArgumentException($"'{nameof(schema)}' cannot be null or empty", nameof(schema));

            // Calling this again with the same schema adds another configure action to the same
            // named options, so a policy Id added in both calls throws when the options are built.
            services.AddOptions<PolicyExecutionOptions>(schema).Configure(o =>
            {
                configure?.Invoke(o);
            });

            // Added again on every call; resolving the single service yields the last
            // registration, which is the same type each time.
            services.AddScoped<IPolicyExecutorProvider, DefaultRoomAllocationPolicyExecutorProvider>();
        }
    }
}
