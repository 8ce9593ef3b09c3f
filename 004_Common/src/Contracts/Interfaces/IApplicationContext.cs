/*
 * Bundles the shared service pool and message broker that each module receives in Initialize.
 */
using LANTENOR.IDBAnalyzer.Contracts.Services;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IApplicationContext
    {
        IServicePool ServicePool { get; }

        IMessageBroker MessageBroker { get; }
    }
}
