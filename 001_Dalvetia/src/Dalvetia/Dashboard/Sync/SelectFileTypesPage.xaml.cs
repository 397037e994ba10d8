/*
 * Code-behind that passes tab changes to the view model's command. When the file explorer control
 * reports that loading is done, it sends a synthetic middle mouse press and release through Win32
 * mouse_event on the page's dispatcher thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// Interaction logic for SelectFileTypesPage.xaml
    /// </summary>
    public partial class SelectFileTypesPage : Page
    {
        public SelectFileTypesPage()
        {
            InitializeComponent();
            DataContext = new SelectFileTypesPageViewModel(userControlSourceSelection);
            // The handler goes through Dispatcher.Invoke, so it runs on the page's thread
            // whichever thread raises the event.
            userControlSourceSelection.FileExplorerLoadingCompletedChanged += new FileExplorerLoadingCompletedEventhandle(FileExplorerLoadingCompletedChanged);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the tab control's own change counts, not those of the lists inside its tabs.
            if (e.Source == sender && IsLoaded)
            {
                ((SelectFileTypesPageViewModel)DataContext).SelectionChangedCommand.Execute(sender);
            }
        }

        void FileExplorerLoadingCompletedChanged()
        {
            Invoke(() =>
            {
                // With both flags, a single call gives a full middle click, and zero offsets
                // without a move flag keep it at the current cursor position.
                mouse_event(MOUSEEVENTF_MIDDLEDOWN | MOUSEEVENTF_MIDDLEUP, 0, 0, 0, 0);
            });
        }

        void Invoke(Action a)
        {
            // Dispatcher.Invoke blocks the caller until the action has run.
            this.Dispatcher.Invoke(a);
        }
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "mouse_event")]
        private static extern int mouse_event(
                   int dwFlags,
                   int dx,
                   int dy,
                   int cButtons,
                   int dwExtraInfo
                   );
        const int MOUSEEVENTF_MIDDLEDOWN = 0X0020;
        const int MOUSEEVENTF_MIDDLEUP = 0X0040;
    }


}
