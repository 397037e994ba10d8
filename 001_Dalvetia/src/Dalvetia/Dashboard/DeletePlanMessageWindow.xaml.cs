using System.Windows;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Asks before a plan is deleted: it shows its view model's Message, and OK runs its
    /// OkCommand with the window (which the command closes).
    /// </summary>
    public partial class DeletePlanMessageWindow : Window
    {
        /// <summary>An empty dialog; the caller sets its view model.</summary>
        public DeletePlanMessageWindow()
        {
            InitializeComponent();
        }
    }
}
