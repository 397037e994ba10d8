using System.Globalization;
using System.Reflection;
using System.Windows;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// The base of the dashboard's application: the running application as this type, with the
    /// product's name, its version and the language of its user interface.
    /// </summary>
    public abstract class EllemexApplication : Application
    {
        /// <summary>
        /// A new application, shown in the language of the current thread until UICulture is set.
        /// </summary>
        protected EllemexApplication()
        {
            UICulture = CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// The running application.
        /// </summary>
        public static new EllemexApplication Current
        {
            get { return Application.Current as EllemexApplication; }
        }

        /// <summary>
        /// The running application (the same object as Current).
        /// </summary>
        public static EllemexApplication CurrentApp
        {
            get { return Current; }
        }

        /// <summary>
        /// The product's name, as the message boxes' captions show it.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The version of the running program (its entry assembly).
        /// </summary>
        public string Version
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly() ?? GetType().Assembly;
                return entry.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// The language of the user interface; the start sets it from the user's choice.
        /// </summary>
        public CultureInfo UICulture { get; set; }
    }
}
