using System;

namespace Ellemex.BackItUp.Commands
{
    /// <summary>
    /// An event handed to a command as its parameter: the control that raised it and the
    /// event's arguments.
    /// </summary>
    public class EventParameters
    {
        /// <summary>
        /// The parameters of the event args that sender raised.
        /// </summary>
        public EventParameters(object sender, EventArgs args)
        {
            Sender = sender;
            Args = args;
        }

        /// <summary>The control that raised the event.</summary>
        public object Sender { get; private set; }

        /// <summary>The event's arguments.</summary>
        public EventArgs Args { get; private set; }
    }
}
