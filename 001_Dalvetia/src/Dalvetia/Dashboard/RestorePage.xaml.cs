using System.Windows.Controls;
using System.Windows;

namespace Dalvetia.Dashboard
{
    public partial class RestorePage : Page
    {
        /// <summary>
        /// Builds the page from RestorePage.xaml; runs before any element access.
        /// </summary>
        public RestorePage()
        {
            InitializeComponent();
        }
    }
}
