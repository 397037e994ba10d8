using System.ComponentModel;
using System.Windows.Threading;

namespace Ellemex.BackItUp.ViewModels
{
    /// <summary>
    /// The base of the dashboard's view models: change notification for bindings, and the
    /// always-true CanExcute that commands without a condition of their own pass.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property's value changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dispatcher of the thread that created the view model (the dashboard's), which
        /// work from other threads goes through to reach the bindings.
        /// </summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Tells bindings that the named property changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Lets another object (such as the page that holds a list item) tell bindings that a
        /// property of this view model changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The condition of a parameterless command that can always run.
        /// </summary>
        protected bool CanExcute()
        {
            return true;
        }

        /// <summary>
        /// The condition of a command with a parameter that can always run.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }
    }
}
