/*
 * Base for executors that work with one context type. The untyped ExecuteAsync casts the incoming
 * context to that type and forwards it to the typed abstract overload that subclasses implement. A
 * context of any other class is rejected with an ArgumentException that names both the expected
 * and the actual type.
 */
using System;
using System.Threading.Tasks;

namespace CalbeTia.ExecutionPolicies
{
    public abstract class PolicyExecutorBase<TContext> : IPolicyExecutor
        where TContext : class, IPolicyExecutionContext
    {
        public async Task ExecuteAsync(IPolicyExecutionContext context)
        {
            var ctx = context as TContext;
            if (ctx == null)
            {
                throw new ArgumentException($"{nameof(context)}必须为{typeof(TContext)}类型，当前类型={context.GetType()}!");
            }
            await ExecuteAsync(ctx);
        }

        public abstract Task ExecuteAsync(TContext context);
    }
}
