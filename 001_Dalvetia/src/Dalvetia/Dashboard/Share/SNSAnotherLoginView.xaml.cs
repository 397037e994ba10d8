/*
 * Window for another SNS login, sized to exactly the main window's current size and bound to a new
 * SNSAnotherLoginViewModel. When that view model raises RequestClose, the handler copies the
 * PasswordBox text into the view model and closes the window.
 */
using System.Windows;

namespace Dalvetia.Dashboard.Share
{
    /// <summary>
    /// SNSAnotherLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class SNSAnotherLoginView : Window
    {
        SNSAnotherLoginViewModel viewModel;

        internal SNSAnotherLoginViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }

        public SNSAnotherLoginView()
        {
            this.InitializeComponent();
            // Minimum and maximum are both set to the main window's size at construction, so this
            // window cannot be resized and does not follow later changes to the main window.
            this.MinHeight = Application.Current.MainWindow.ActualHeight;
            this.MaxHeight = Application.Current.MainWindow.ActualHeight;
            this.MinWidth = Application.Current.MainWindow.ActualWidth;
            this.MaxWidth = Application.Current.MainWindow.ActualWidth;
            this.viewModel = new SNSAnotherLoginViewModel();
            viewModel.RequestClose += new SNSBLL.RequestCloseEventHandler(viewModel_RequestClose);
            this.DataContext = viewModel;
        }

        void viewModel_RequestClose(object sender, SNSBLL.RequestCloseEventArgs e)
        {
            // Reacts only to close requests whose ViewModel is of this type.
            if (e.ViewModel is SNSAnotherLoginViewModel)
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                viewModel.RequestClose -= new SNSBLL.RequestCloseEventHandler(viewModel_RequestClose);
                // PasswordBox.Password is not a bindable dependency property, so its value is
                // copied into the view model before the window closes.
                ViewModel.Password = password.Password;
                this.Close();
            }
        }
    }
}
