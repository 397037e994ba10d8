/*
 * Defines a warning user control that exposes four values (a message, a description, a button
 * caption and a command) as WPF dependency properties, each read and written through a plain
 * property wrapper. The values live in the dependency property store, so styles and bindings can
 * set them; the class adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dalvetia.Dashboard.Common
{
    /// <summary>
    /// Interaction logic for CustomWarnMessage.xaml
    /// </summary>
    public partial class CustomWarnMessage : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs. The
        /// registered name must match the wrapper's name for bindings to find it.
        /// </summary>
        private static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(CustomWarnMessage));



        private static readonly DependencyProperty DescriptionProperty =
           DependencyProperty.Register("Description", typeof(string), typeof(CustomWarnMessage));



        private static readonly DependencyProperty WarnButtonProperty =
          DependencyProperty.Register("WarnButton", typeof(string), typeof(CustomWarnMessage));

        /// <summary>
        /// Typed as ICommand, so a caller can hand in an action as a command object.
        /// </summary>
        private static readonly DependencyProperty WarnCommandProperty =
         DependencyProperty.Register("WarnCommand", typeof(ICommand), typeof(CustomWarnMessage));

        public CustomWarnMessage()
        {
            InitializeComponent();
        }

        public string Message
        {
            // The cast is safe because the property was registered as string; it returns null
            // until a value is set.
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string WarnButton
        {
            get { return (string)GetValue(WarnButtonProperty); }
            set { SetValue(WarnButtonProperty, value); }
        }

        public ICommand WarnCommand
        {
            get { return (ICommand)GetValue(WarnCommandProperty); }
            set { SetValue(WarnCommandProperty, value); }
        }

       
    }
}
