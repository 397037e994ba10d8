/*
 * Code-behind for a control whose popup opens on mouse-enter and on click, and closes from a
 * separate handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Interaction logic for AccountLayout.xaml
    /// </summary>
    public partial class AccountLayout : UserControl
    {
        public AccountLayout()
        {
            InitializeComponent();
        }

        private void btnAccount_Close(object sender, RoutedEventArgs e)
        {
            popContent.IsOpen = false;
        }

        private void btnAccount_MouseEnter(object sender, MouseEventArgs e)
        {
            // Closing first makes the following true a real change, so an already open popup
            // closes and reopens instead of ignoring a repeated true.
            popContent.IsOpen = false;
            popContent.IsOpen = true;
        }

        private void btnAccount_Click(object sender, RoutedEventArgs e)
        {
            popContent.IsOpen = false;
            popContent.IsOpen = true;
        }
    }
}
