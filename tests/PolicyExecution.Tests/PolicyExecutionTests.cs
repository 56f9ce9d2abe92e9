/*
 * Tests policy-execution registration through shared setup: Build registers schemas "a" and "b"
 * under the same policy id, with "q" only under "b". Provider resolves an IPolicyExecutorProvider
 * from a fresh scope on each call. The tests check which executor a schema and policy id resolve
 * to and which inputs are refused. They also check that resolution is cached per scope and that an
 * executor rejects a context of the wrong type.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CalbeTia.ExecutionPolicies.Tests
{
    public class PolicyExecutionTests
    {
        private class Policy : IExecutionPolicy
        {
            public string Id { get; set; }
        }

        private class Context : IPolicyExecutionContext
        {
            public IExecutionPolicy Policy { get; set; }
            public string Result { get; set; }
        }

        private class OtherContext : IPolicyExecutionContext
        {
            public IExecutionPolicy Policy { get; set; }
        }

        private class Executor : PolicyExecutorBase<Context>
        {
            public override Task ExecuteAsync(Context context)
            {
                // GetType gives the runtime type, so OtherExecutor, which inherits this method,
                // writes "OtherExecutor:p" rather than "Executor:p".
                context.Result = GetType().Name + ":" + context.Policy.Id;
                return Task.CompletedTask;
            }
        }

        private class OtherExecutor : Executor
        {
        }

        private static IServiceProvider Build(string policyId = "p")
        {
            var services = new ServiceCollection();
            services.AddPolicyExecution("a", o => o.AddPolicy<Executor>(policyId));
            services.AddPolicyExecution("b", o => o.AddPolicy<OtherExecutor>(policyId).AddPolicy<Executor>("q"));
            return services.BuildServiceProvider();
        }

        private static IPolicyExecutorProvider Provider(IServiceProvider sp)
        {
            // Each call creates a new scope, so two calls on one service provider give independent
            // executor instances.
            return sp.CreateScope().ServiceProvider.GetRequiredService<IPolicyExecutorProvider>();
        }

        [Fact]
        public async Task RegisteredPolicyRunsThroughItsExecutor()
        {
            var policy = new Policy { Id = "p" };
            var context = new Context { Policy = policy };
            await Provider(Build()).GetExecutor("b", policy).ExecuteAsync(context);
            Assert.Equal("OtherExecutor:p", context.Result);
        }

        [Fact]
        public void RegisteringRefusesEmptySchemaOrPolicyId()
        {
            Assert.Throws<ArgumentException>(() => new ServiceCollection().AddPolicyExecution(""));
            // The lambda covers both building with an empty policy id and resolving, so the
            // assertion holds whichever step throws.
            Assert.Throws<ArgumentNullException>(() => Provider(Build("")).GetExecutor("a", new Policy { Id = "" }));
        }

        [Fact]
        public void GetExecutorRefusesBlankSchemaAndUnmappedPolicy()
        {
            var provider = Provider(Build());
            Assert.Throws<ArgumentException>(() => provider.GetExecutor(" ", new Policy { Id = "p" }));
            // Assert.Throws matches the exact type, so the unmapped id "q" under schema "a" must
            // raise a plain Exception, not a subclass.
            Assert.Throws<Exception>(() => provider.GetExecutor("a", new Policy { Id = "q" }));
        }

        [Fact]
        public void OneExecutorPerSchemaAndPolicyInAScope()
        {
            var sp = Build();
            var provider = Provider(sp);
            var policy = new Policy { Id = "p" };
            var executor = provider.GetExecutor("a", policy);
            Assert.IsType<Executor>(executor);
            // A different policy object with the same id returns the same instance, so the lookup
            // goes by schema and id rather than by object.
            Assert.Same(executor, provider.GetExecutor("a", new Policy { Id = "p" }));
            Assert.IsType<OtherExecutor>(provider.GetExecutor("b", policy));
            Assert.NotSame(executor, Provider(sp).GetExecutor("a", policy));
        }

        [Fact]
        public async Task ExecutorRefusesContextOfAnotherType()
        {
            var policy = new Policy { Id = "p" };
            var executor = Provider(Build()).GetExecutor("a", policy);
            await Assert.ThrowsAsync<ArgumentException>(() => executor.ExecuteAsync(new OtherContext { Policy = policy }));
        }
    }
}
