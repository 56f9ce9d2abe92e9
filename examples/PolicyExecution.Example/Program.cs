/*
 * Registers two executors under the schema "rooms", keyed by the policy ids "lowest" and
 * "highest". It then treats each command-line argument as a policy id, resolves that id's executor
 * from a scoped provider, and runs it against a fixed list of free rooms. An id that the lookup or
 * the run rejects is printed with its exception message, and the loop moves on to the next
 * argument.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace CalbeTia.ExecutionPolicies.Example
{
    public class RoomPolicy : IExecutionPolicy
    {
        public string Id { get; set; }
    }

    public class RoomContext : IPolicyExecutionContext
    {
        public IExecutionPolicy Policy { get; set; }
        public int[] FreeRooms { get; set; }
    }

    public class LowestRoomExecutor : PolicyExecutorBase<RoomContext>
    {
        public override Task ExecuteAsync(RoomContext context)
        {
            // With rooms 204, 101 and 315 this prints 101, prefixed by the policy id that selected
            // this executor.
            Console.WriteLine($"{context.Policy.Id}: room {context.FreeRooms.Min()}");
            return Task.CompletedTask;
        }
    }

    public class HighestRoomExecutor : PolicyExecutorBase<RoomContext>
    {
        public override Task ExecuteAsync(RoomContext context)
        {
            // For the same rooms this prints 315.
            Console.WriteLine($"{context.Policy.Id}: room {context.FreeRooms.Max()}");
            return Task.CompletedTask;
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var services = new ServiceCollection();
            services.AddPolicyExecution("rooms", o => o
                .AddPolicy<LowestRoomExecutor>("lowest")
                .AddPolicy<HighestRoomExecutor>("highest"));
            using (var scope = services.BuildServiceProvider().CreateScope())
            {
                var provider = scope.ServiceProvider.GetRequiredService<IPolicyExecutorProvider>();
                foreach (var id in args)
                {
                    var policy = new RoomPolicy { Id = id };
                    try
                    {
                        // The schema name must match the one given to AddPolicyExecution, or the
                        // lookup fails and the catch below reports it.
                        var executor = provider.GetExecutor("rooms", policy);
                        await executor.ExecuteAsync(new RoomContext { Policy = policy, FreeRooms = new[] { 204, 101, 315 } });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"{id}: {ex.Message}");
                    }
                }
            }
        }
    }
}
