using System;
using System.Collections.Generic;

namespace Dalvetia.Dashboard.Contract.DataItem
{
    /// <summary>
    /// Carries the messages between the dashboard and the workers beneath it: a message published
    /// here goes to every handler subscribed to its type, on the publisher's thread.
    /// </summary>
    public sealed class WebManager
    {
        private static readonly WebManager instance = new WebManager();

        private readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

        private WebManager()
        {
        }

        /// <summary>
        /// The one WebManager of the process.
        /// </summary>
        public static WebManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Hands each message of type T published from now on to handler.
        /// </summary>
        public void Subscribe<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (!handlers.ContainsKey(typeof(T)))
                {
                    handlers[typeof(T)] = new List<Delegate>();
                }
                handlers[typeof(T)].Add(handler);
            }
        }

        /// <summary>
        /// Stops handing messages of type T to handler.
        /// </summary>
        public void Unsubscribe<T>(Action<T> handler)
        {
            lock (handlers)
            {
                if (handlers.ContainsKey(typeof(T)))
                {
                    handlers[typeof(T)].Remove(handler);
                }
            }
        }

        /// <summary>
        /// Hands message to the handlers subscribed to type T; with none, it is dropped.
        /// </summary>
        public void Publish<T>(T message)
        {
            List<Delegate> receivers;
            lock (handlers)
            {
                if (!handlers.TryGetValue(typeof(T), out receivers))
                {
                    return;
                }
                receivers = new List<Delegate>(receivers);
            }
            foreach (Action<T> handler in receivers)
            {
                handler(message);
            }
        }

        /// <summary>
        /// Whether a client, the dashboard, listens for the workers' callbacks (SnsCallback).
        /// </summary>
        public bool IsClientAvailable()
        {
            lock (handlers)
            {
                return handlers.ContainsKey(typeof(SnsCallback)) && handlers[typeof(SnsCallback)].Count > 0;
            }
        }
    }
}
