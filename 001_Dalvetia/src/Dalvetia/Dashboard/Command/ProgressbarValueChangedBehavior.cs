/*
 * Subscribes to a progress bar's ValueChanged in the constructor and passes each event's
 * arguments, a RoutedEventArgs subtype, to the base ExecuteCommand.
 */
namespace Dalvetia.Dashboard.Command
{
    using System.Windows;
    using System.Windows.Controls;

    public class ProgressbarValueChangedBehavior : CommandBehaviorBase<Button, RoutedEventArgs>
    {
        public ProgressbarValueChangedBehavior(ProgressBar instanse)
        {
            instanse.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(instanse_ValueChanged);
        }

        void instanse_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            this.ExecuteCommand(e);
        }
    }
}
