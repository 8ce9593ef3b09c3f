namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    /// <summary>
    /// A message that the <see cref="IMessageBroker" /> sends to its receivers.
    /// </summary>
    public interface IMessage
    {
    }
}
