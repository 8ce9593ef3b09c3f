using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shared
{
    /// <summary>
    /// The message that a <see cref="NotificationScope"/> publishes: one notification text.
    /// </summary>
    public class NotificationMessage : IMessage
    {
        public NotificationMessage(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
