using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Asks before a phone backup plan (the MobileBackupPlanUI that is the DataContext) is
    /// deleted; its delete button runs the plan's DeleteBackupCommand and closes the window.
    /// </summary>
    public partial class DeleteMobilePlanWindow : Window
    {
        public DeleteMobilePlanWindow()
        {
            InitializeComponent();
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
