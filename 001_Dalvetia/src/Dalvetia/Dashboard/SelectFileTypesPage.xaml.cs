using System.Windows.Controls;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The backup wizard's first step: the kinds of files, or the files and folders (in the file
    /// explorer), that the plan backs up.
    /// </summary>
    public partial class SelectFileTypesPage : Page
    {
        /// <summary>The step, whose view model works with the page's file explorer.</summary>
        public SelectFileTypesPage()
        {
            InitializeComponent();
            DataContext = new SelectFileTypesPageViewModel(userControlSourceSelection);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source == sender && IsLoaded)
            {
                ((SelectFileTypesPageViewModel)DataContext).SelectionChangedCommand.Execute(sender);
            }
        }
    }
}
