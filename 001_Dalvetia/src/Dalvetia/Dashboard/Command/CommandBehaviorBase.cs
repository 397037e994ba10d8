/*
 * Base for command behaviors: ExecuteCommand passes the event arguments to the assigned command
 * and does nothing while Command is null.
 */
namespace Dalvetia.Dashboard.Command
{
    using System;
    using System.Windows.Input;
    using System.Windows.Controls;

    public class CommandBehaviorBase<TControl, TEventArgs> where TEventArgs : EventArgs where TControl : Control
    {
        public ICommand Command { get; set; }

        protected virtual void ExecuteCommand(TEventArgs e)
        {
            if (this.Command != null)
            {
                this.Command.Execute(e);
            }
        }
    }
}
