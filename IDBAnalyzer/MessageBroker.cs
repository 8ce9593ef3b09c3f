using System;
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// Delivers each published message to the receivers added for its type.
    /// </summary>
    public class MessageBroker : IMessageBroker
    {
        private readonly List<Action<object>> _receivers = new List<Action<object>>();

        /// <summary>
        /// Sends a message to every receiver added for its type (or a type it derives from).
        /// </summary>
        public void Publish<T>(T message) where T : IMessage
        {
            foreach (Action<object> receive in _receivers.ToArray())
            {
                receive(message);
            }
        }

        /// <summary>
        /// Adds a receiver and the callback that gets the messages of type T.
        /// </summary>
        public void AddReceiver<T>(object receiver, Action<T> callback)
        {
            _receivers.Add(message =>
            {
                if (message is T)
                {
                    callback((T)message);
                }
            });
        }
    }
}
