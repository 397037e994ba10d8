using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// How to back up a phone, or (Step SelectTarget, SelectTarget4WIFI) the DAS that a plan
    /// copies to: the drive with the most free space comes chosen, and a cloud plan may delete
    /// the files from its cloud drive afterwards. OK starts the plan on the chosen drive.
    /// </summary>
    public partial class MobileBackupTutorialWindow : Window
    {
        private MobileBackupPlanUI plan;
        private MobileBackupTutorialStatus step;

        public MobileBackupTutorialWindow()
        {
            InitializeComponent();
            Step = MobileBackupTutorialStatus.Tutorial;
        }

        /// <summary>
        /// What the window shows; the attached DAS drives only for a target, the deletion only for
        /// a cloud plan.
        /// </summary>
        public MobileBackupTutorialStatus Step
        {
            get { return step; }
            set
            {
                step = value;
                targetDevices.Visibility = step == MobileBackupTutorialStatus.Tutorial ? Visibility.Collapsed : Visibility.Visible;
                deleteAfterDownload.Visibility = step == MobileBackupTutorialStatus.SelectTarget ? Visibility.Visible : Visibility.Collapsed;
                List<MobileTargetDevice> devices = MobileBackupViewModel.Instance.TargetDevices;
                targetDevices.ItemsSource = devices;
                targetDevices.SelectedItem = devices.FirstOrDefault(device => device.IsDefault);
            }
        }

        /// <summary>
        /// The plan whose target is chosen.
        /// </summary>
        public void SetCallbackTarget(MobileBackupPlanUI target)
        {
            plan = target;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            MobileTargetDevice device = targetDevices.SelectedItem as MobileTargetDevice;
            if (plan != null && step != MobileBackupTutorialStatus.Tutorial && device != null)
            {
                plan.StartBackup(device, deleteAfterDownload.IsChecked == true);
            }
            Close();
        }
    }
}
