/*
 * Shows the page at the given address in the framePages frame, navigating and focusing it once the
 * window has loaded; the window stays off the taskbar and uses a new HelpViewModel as its data
 * context.
 */
using System.Windows;
using System;

namespace Dalvetia.Dashboard.Help
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        private readonly string _sourceUrl;

        public HelpWindow(string sourceUrl)
        {
            this.DataContext = new HelpViewModel();
            _sourceUrl = sourceUrl;
            this.ShowInTaskbar = false;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            framePages.Navigate(new Uri(_sourceUrl));
            framePages.Focus();
        }
        
        private void Window_UnLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
