/*
 * Holds one service pool and one message broker, made with the context and never replaced, so
 * every module the shell initializes with the same context shares them.
 */
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Services;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// The one context every module is initialized with.
    /// </summary>
    public class ApplicationContext : IApplicationContext
    {
        private readonly IServicePool _servicePool = new ServicePool();
        private readonly IMessageBroker _messageBroker = new MessageBroker();

        public IServicePool ServicePool
        {
            get { return _servicePool; }
        }

        public IMessageBroker MessageBroker
        {
            get { return _messageBroker; }
        }
    }
}
