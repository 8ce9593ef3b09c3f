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
        private readonly List<Tuple<object, Type, Action<object>>> _receivers = new List<Tuple<object, Type, Action<object>>>();

        /// <summary>
        /// Sends a message to every receiver added for its type (or a type it derives from).
        /// </summary>
        public void Publish<T>(T message) where T : IMessage
        {
            foreach (Tuple<object, Type, Action<object>> receiver in _receivers.ToArray())
            {
                if (receiver.Item2.IsInstanceOfType(message))
                {
                    receiver.Item3(message);
                }
            }
        }

        /// <summary>
        /// Adds a receiver and the callback that gets the messages of type T.
        /// </summary>
        public void AddReceiver<T>(object receiver, Action<T> callback)
        {
            _receivers.Add(Tuple.Create(receiver, typeof(T), (Action<object>)(message => callback((T)message))));
        }
    }
}
