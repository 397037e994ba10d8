using System;

namespace BackItUp.Messaging
{
    /// <summary>
    /// Marks a method that Mediator.Register subscribes to a message: the method runs each time
    /// the message is sent, with the sent parameter when ParameterType is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MediatorMessageSinkAttribute : Attribute
    {
        /// <summary>
        /// Subscribes the marked method to message.
        /// </summary>
        public MediatorMessageSinkAttribute(string message)
        {
            Message = message;
        }

        /// <summary>
        /// The message that the method takes.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The type of the method's one parameter; null for a method without parameters.
        /// </summary>
        public Type ParameterType { get; set; }
    }
}
