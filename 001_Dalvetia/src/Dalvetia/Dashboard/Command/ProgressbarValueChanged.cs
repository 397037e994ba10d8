/*
 * Adds a Command attached property to ProgressBar. Setting it creates, once per bar, a behavior
 * that runs the command on each value change. That behavior is kept in a second, private attached
 * property.
 */
namespace Dalvetia.Dashboard.Command
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    public static class ProgressbarValueChanged
    {
        /// <summary>
        /// Holds the behavior for each progress bar, so later Command changes reuse it instead of
        /// subscribing to ValueChanged again.
        /// </summary>
        private static readonly DependencyProperty ValueChangedCommandBehaviorProperty = DependencyProperty.RegisterAttached("ProgressbarValueChangedBehavior", typeof(ProgressbarValueChangedBehavior), typeof(ProgressbarValueChanged), null);

        public static readonly DependencyProperty ValueChangedCommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ProgressbarValueChanged), new PropertyMetadata(new PropertyChangedCallback(OnSetCommandCallback)));

        public static ICommand GetCommand(ProgressBar progressbar)
        {
            return progressbar.GetValue(ValueChangedCommandProperty) as ICommand;
        }

        //设置Command 附加属性的值
        public static void SetCommand(ProgressBar progressbar, ICommand command)
        {
            progressbar.SetValue(ValueChangedCommandProperty, command);
        }

        private static void OnSetCommandCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ProgressBar progressbar = sender as ProgressBar;
            // Targets that are not a ProgressBar are ignored.
            if (progressbar != null)
            {
                ProgressbarValueChangedBehavior behavior = GetOrCreateBehavior(progressbar);
                // A null or non-ICommand value leaves the behavior subscribed, but it then runs
                // nothing.
                behavior.Command = e.NewValue as ICommand;
            }
        }

        private static ProgressbarValueChangedBehavior GetOrCreateBehavior(ProgressBar progressbar)
        {
            ProgressbarValueChangedBehavior behavior = progressbar.GetValue(ValueChangedCommandBehaviorProperty) as ProgressbarValueChangedBehavior;

            if (behavior == null)
            {
                behavior = new ProgressbarValueChangedBehavior(progressbar);

                progressbar.SetValue(ValueChangedCommandBehaviorProperty, behavior);
            }
            return behavior;
        }
    }
}
