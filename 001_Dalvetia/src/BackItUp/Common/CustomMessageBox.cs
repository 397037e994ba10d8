using System.Windows;

namespace BackItUp.Common
{
    /// <summary>
    /// The dashboard's message box: a system message box owned by the main window while that
    /// window is shown, so it stays in front of the dashboard.
    /// </summary>
    public static class CustomMessageBox
    {
        /// <summary>
        /// Shows text with caption, buttons and icon, and returns the button that closed it.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Window owner = Application.Current == null ? null : Application.Current.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                return MessageBox.Show(owner, messageBoxText, caption, button, icon);
            }

            return MessageBox.Show(messageBoxText, caption, button, icon);
        }
    }
}
