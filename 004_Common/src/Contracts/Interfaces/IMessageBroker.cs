using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    /// <summary>
    /// Routes messages by type, so Publish&lt;T&gt; reaches the callbacks registered with
    /// AddReceiver&lt;T&gt; for the same T. AddReceiver has no IMessage constraint, but only
    /// IMessage types can be published.
    /// </summary>
    public interface IMessageBroker
    {
        /// <summary>
        /// Sends a message to all subscribed <see cref="IModule" />s.
        /// </summary>
        /// <typeparam name="T">The type of the message.</typeparam>
        /// <param name="message">The message to be sent.</param>
        void Publish<T>(T message) where T : IMessage;

        /// <summary>
        /// Adds a receiver (presumably a UI component) and its callback
        /// which will be triggered when a message is sent.
        /// </summary>
        /// <typeparam name="T">Type of the message.</typeparam>
        /// <param name="receiver">An object that wants to be notified about incoming messages.</param>
        /// <param name="callback">The method which should be notified about incoming messages.</param>
        void AddReceiver<T>(object receiver, Action<T> callback);
    }
}
