using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Whether a cloud plan deletes the files from the cloud drive once they are on the DAS; the
    /// choice goes to the plan (SaveBackup).
    /// </summary>
    public partial class DeleteAfterDownloadWindow : Window
    {
        private MobileBackupPlanUI plan;

        public DeleteAfterDownloadWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The plan that the window edits; the check box starts from its setting.
        /// </summary>
        public void SetCallbackTarget(MobileBackupPlanUI target)
        {
            plan = target;
            DataContext = target;
            deleteAfterDownload.IsChecked = target.PlanWrapper.planInfo.IsDeleteAfterDownload;
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            plan.SaveBackup(deleteAfterDownload.IsChecked == true);
            Close();
        }
    }
}
