using System.Collections.Generic;
using BackItUp.Messaging;
using Xunit;

namespace Dalvetia.Tests
{
    public class DashboardTests
    {
        /// <summary>
        /// A colleague with the two kinds of sinks that the main window declares: one that takes
        /// the message's parameter and one without parameters.
        /// </summary>
        private class Colleague
        {
            public List<string> Received = new List<string>();

            [MediatorMessageSink("MainWinMinimizeMessage", ParameterType = typeof(bool))]
            public void Minimize(bool value)
            {
                Received.Add("Minimize " + value);
            }

            [MediatorMessageSink("CloseMenuMessage")]
            private void CloseMenu()
            {
                Received.Add("CloseMenu");
            }
        }

        [Fact]
        public void Mediator_CallsTheSinksOfTheMessage_WithItsParameter()
        {
            Mediator mediator = new Mediator();
            Colleague colleague = new Colleague();
            mediator.Register(colleague);

            mediator.NotifyColleagues<bool>("MainWinMinimizeMessage", true);
            mediator.NotifyColleagues<bool>("CloseMenuMessage", true);
            mediator.NotifyColleagues<bool>("MainWinNormalMessage", true);

            Assert.Equal(new[] { "Minimize True", "CloseMenu" }, colleague.Received);
        }
    }
}
