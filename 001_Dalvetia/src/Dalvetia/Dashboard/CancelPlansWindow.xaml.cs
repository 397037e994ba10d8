using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Asks before the running plans are stopped; its view model does the work.
    /// </summary>
    public partial class CancelPlansWindow : Window
    {
        /// <summary>An empty dialog; the caller sets its view model.</summary>
        public CancelPlansWindow()
        {
            InitializeComponent();
        }
    }
}
