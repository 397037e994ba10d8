using System.Windows;

namespace Dalvetia.Dashboard.Controls.DalvetiaWindow
{
    /// <summary>
    /// The update dialog: its header, the stage's page (the download while updating) and the
    /// accept and cancel buttons, over DalvetiaWindowViewModel; Accept moves it on to updating.
    /// </summary>
    public partial class DalvetiaUpdateWindow : Window
    {
        private readonly DalvetiaWindowViewModel viewModel = new DalvetiaWindowViewModel();
        private readonly UpdatingPageViewModel updatingPage = new UpdatingPageViewModel();
        private readonly UpdateCompletePageViewModel completePage = new UpdateCompletePageViewModel();

        /// <summary>
        /// An update dialog at its first stage, the terms of the update.
        /// </summary>
        public DalvetiaUpdateWindow()
        {
            DataContext = viewModel;
            InitializeComponent();
            updatingPanel.DataContext = updatingPage;
            Mode = DisplayMode.UpdateBegin;
        }

        /// <summary>
        /// The stage shown: setting it sets the texts of the header and the buttons for the
        /// stage, and shows its page.
        /// </summary>
        public DisplayMode Mode
        {
            get { return viewModel.Mode; }
            set
            {
                viewModel.Mode = value;
                viewModel.Init(Application.Current, value);
                if (value == DisplayMode.Updating)
                {
                    updatingPage.Init(Application.Current);
                }
                else if (value == DisplayMode.UpdateComplete)
                {
                    completePage.Init(Application.Current);
                }
                updatingPanel.Visibility = value == DisplayMode.Updating ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
