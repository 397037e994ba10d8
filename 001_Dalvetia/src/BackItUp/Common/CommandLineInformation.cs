using System;
using BackItUp.Wizard;
using NBEngineLib;

namespace BackItUp.Common
{
    /// <summary>
    /// What a command line asks of the dashboard: a task (such as "/About") and a wizard (such
    /// as "-Backup_File"), each named with or without a leading '/', '-' or '\', in any letter
    /// case; a task may leave out its "Task" prefix.
    /// </summary>
    public class CommandLineInformation
    {
        /// <summary>The wizard that the command line names.</summary>
        public WizardType eAppWizardType;

        /// <summary>The task that the command line names.</summary>
        public TaskStatus eTaskStatus;

        /// <summary>
        /// Reads the task and the wizard from the command line's parameters; parameters that
        /// name neither are left alone.
        /// </summary>
        public void ParseCommandParam(string[] parameters)
        {
            foreach (string parameter in parameters)
            {
                string name = (parameter ?? string.Empty).TrimStart('/', '-', '\\');
                TaskStatus task;
                WizardType wizard;
                if (Enum.TryParse(name, true, out task) || Enum.TryParse("Task" + name, true, out task))
                {
                    eTaskStatus = task;
                }
                else if (Enum.TryParse(name, true, out wizard))
                {
                    eAppWizardType = wizard;
                }
            }
        }
    }
}
