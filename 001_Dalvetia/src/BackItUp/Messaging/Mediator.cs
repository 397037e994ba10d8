using System;
using System.Collections.Generic;
using System.Reflection;

namespace BackItUp.Messaging
{
    /// <summary>
    /// Passes named messages between parts of the dashboard that don't know each other. A
    /// colleague registers itself, and its methods marked with MediatorMessageSinkAttribute run
    /// when their message is sent. Colleagues are held weakly, so registering keeps nothing
    /// alive.
    /// </summary>
    public class Mediator
    {
        private readonly MessageToActionsMap actions = new MessageToActionsMap();

        /// <summary>
        /// Subscribes each method of colleague that carries MediatorMessageSinkAttribute to its
        /// message.
        /// </summary>
        public void Register(object colleague)
        {
            if (colleague == null)
            {
                throw new ArgumentNullException("colleague");
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo method in colleague.GetType().GetMethods(flags))
            {
                foreach (MediatorMessageSinkAttribute sink in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), true))
                {
                    actions.AddAction(sink.Message, colleague, method, sink.ParameterType);
                }
            }
        }

        /// <summary>
        /// Sends message to every living colleague that subscribed to it, passing parameter to
        /// the methods that take one. Does nothing when nobody subscribed.
        /// </summary>
        public void NotifyColleagues<T>(string message, T parameter)
        {
            List<Delegate> subscribers = actions.GetActions(message);
            if (subscribers == null)
            {
                return;
            }

            foreach (Delegate subscriber in subscribers)
            {
                if (subscriber == null)
                {
                    continue;
                }
                if (subscriber.Method.GetParameters().Length == 0)
                {
                    subscriber.DynamicInvoke();
                }
                else
                {
                    subscriber.DynamicInvoke(parameter);
                }
            }
        }
    }
}
