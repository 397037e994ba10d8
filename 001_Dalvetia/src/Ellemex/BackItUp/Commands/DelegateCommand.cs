using System;
using System.Windows.Input;

namespace Ellemex.BackItUp.Commands
{
    /// <summary>
    /// A command that runs a parameterless method when its parameterless condition allows; the
    /// control's command parameter is not used.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        /// <summary>
        /// A command that runs execute; canExecute, when given, decides whether it may run.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
        }
    }

    /// <summary>
    /// A command that runs a method with the control's command parameter when its condition,
    /// asked with the same parameter, allows. WPF asks the condition again whenever it re-queries
    /// commands, or when RaiseCanExecuteChanged is called.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        /// <summary>
        /// A command that runs execute; canExecute, when given, decides whether it may run.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Raised when the command's condition may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Whether the command may run now with parameter.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Cast(parameter));
        }

        /// <summary>
        /// Runs the command with parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            execute(Cast(parameter));
        }

        /// <summary>
        /// Makes the controls bound to the command ask its condition again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
