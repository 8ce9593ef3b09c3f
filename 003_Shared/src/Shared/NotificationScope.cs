using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared
{
    /// <summary>
    /// Publishes a notification text (e.g. "OpenMergeModuleView") through the message broker
    /// as soon as it is created.
    /// </summary>
    public class NotificationScope
    {
        public NotificationScope(IMessageBroker broker, string message)
        {
            broker.Publish(new NotificationMessage(message));
        }
    }
}
