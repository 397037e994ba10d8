/*
 * Code-behind that exposes the TimeLine list from the control's XAML: callers supply its
 * BackupInfo collection and get or set its selected position.
 */
using System.Windows;
using BackItUp.Common;
using BackItUp.Restore.Models;
using Dalvetia.Dashboard.FileExplorer;
using Ellemex.BackItUp.ViewModels;

namespace BackItUp.Common.Controls
{
    /// <summary>
    /// Interaction logic for UserControlTimeLine.xaml
    /// </summary>
    public partial class UserControlTimeLine
    {
        public UserControlTimeLine()
        {
            InitializeComponent();
        }

        public void SetTimeLineItemsSource(System.Collections.ObjectModel.ObservableCollection<BackupInfo> TimeLineItemSource)
        {
            // Clearing first forces a rebind even when the same collection instance is passed
            // again.
            TimeLine.ItemsSource = null;
            TimeLine.ItemsSource = TimeLineItemSource;
        }

        public int GetSelectIndex()
        {
            // -1 means no item is selected.
            return TimeLine.SelectedIndex;
        }

        public void SetSelectIndex(int SelectedIndex)
        {
            TimeLine.SelectedIndex = SelectedIndex;
        }

    }
}
