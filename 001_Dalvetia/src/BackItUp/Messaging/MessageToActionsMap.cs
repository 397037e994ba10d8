/*
 * Keeps, per message string, a list of weak references to handlers and turns the live ones back
 * into delegates on request. AddAction and GetActions both lock the dictionary, and GetActions
 * prunes dead entries as it reads, dropping a message once its list is empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BackItUp.Messaging
{
    /// <summary>
    /// Map of messages and <see cref="WeakAction"/>'s.
    /// </summary>
    internal class MessageToActionsMap
    {
        /// <summary>
        /// Duplicate registrations of the same target and method are kept as separate entries.
        /// </summary>
        readonly Dictionary<string, List<WeakAction>> map = new Dictionary<string, List<WeakAction>>();

        internal void AddAction(string message, object target, MethodInfo method, Type actionType)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            if (method == null)
                throw new ArgumentNullException("method");

            lock (map)
            {
                if (!map.ContainsKey(message))
                {
                    map[message] = new List<WeakAction>();
                }
                // Only message and method are checked, so target may be null here.
                map[message].Add(new WeakAction(target, method, actionType));
            }
        }

        internal List<Delegate> GetActions(string message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            lock (map)
            {
                if (!map.ContainsKey(message))
                    return null;

                List<WeakAction> weakActions = map[message];
                List<Delegate> actions = new List<Delegate>(weakActions.Count);
                // Walking backward lets RemoveAt drop dead entries without skipping any, so
                // delegates come out newest first: registrations A, B, C yield C, B, A.
                for (int i = weakActions.Count - 1; i > -1; i--)
                {
                    WeakAction weakAction = weakActions[i];
                    if (!weakAction.IsAlive)
                    {
                        weakActions.RemoveAt(i);
                        continue;
                    }
                    actions.Add(weakAction.CreateAction());
                }
                // The first call after all entries die returns an empty list; later calls return
                // null.
                if (weakActions.Count == 0)
                {
                    map.Remove(message);
                }
                return actions;
            }
        }
    }
}
