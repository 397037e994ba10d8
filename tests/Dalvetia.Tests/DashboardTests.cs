/*
 * Checks two main-window helpers: the mediator, which routes named messages to methods marked as
 * sinks, and the command-line parser, which maps an argument to a task. The mediator test
 * registers one colleague with a sink that takes a parameter and a private sink that takes none.
 * The parser cases cover a slash prefix, a dash prefix with the Task word, and a word that names
 * no task.
 */
using System.Collections.Generic;
using BackItUp.Common;
using BackItUp.Messaging;
using BackItUp.Wizard;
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

            /// <summary>
            /// A private sink is still found and called, so registration must look beyond public
            /// methods.
            /// </summary>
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
            // A message whose sink takes no parameter is still delivered, and the bool is dropped.
            mediator.NotifyColleagues<bool>("CloseMenuMessage", true);
            // No sink is declared for this message, so nothing is recorded and no error is raised.
            mediator.NotifyColleagues<bool>("MainWinNormalMessage", true);

            Assert.Equal(new[] { "Minimize True", "CloseMenu" }, colleague.Received);
        }

        [Fact]
        public void CommandLine_NamesTheTask_WithOrWithoutPrefixAndTaskWord()
        {
            CommandLineInformation about = new CommandLineInformation();
            // The prefix and the Task word are both optional: about maps to TaskAbout just as
            // TaskRestore maps to TaskRestore.
            about.ParseCommandParam(new[] { "/about" });
            Assert.Equal(TaskStatus.TaskAbout, about.eTaskStatus);

            CommandLineInformation restore = new CommandLineInformation();
            restore.ParseCommandParam(new[] { "-TaskRestore", "C:\\backup.nbi" });
            Assert.Equal(TaskStatus.TaskRestore, restore.eTaskStatus);

            CommandLineInformation unknown = new CommandLineInformation();
            // An argument that names no task leaves the status at None.
            unknown.ParseCommandParam(new[] { "Wizard" });
            Assert.Equal(TaskStatus.None, unknown.eTaskStatus);
        }
    }
}
