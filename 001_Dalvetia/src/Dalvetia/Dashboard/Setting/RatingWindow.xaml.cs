/*
 * Shows a rating dialog and reports the result to NewUserDataHelper: a click outside the dialog
 * submits the chosen stars or cancels, Done submits, and Back returns from comments to stars.
 */
using System.Windows;
using System.Windows.Input;
using UserDataCollection;
namespace Dalvetia.Dashboard.Setting
{
    public partial class RatingWindow : Window
    {
        public RatingWindow()
        {
            this.InitializeComponent();
            // Subscribed with +=, so handled clicks are skipped; clicks inside RateDialog are
            // marked handled and never close the window here.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(RatingWindow_MouseLeftButtonDown);
        }

        void RatingWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RateDialog.GetUserRating();
            // Zero stars counts as no rating, so a cancel is reported instead.
            if (RateDialog.uStars > 0)
            {
                NewUserDataHelper.Instance.Rating(RateDialog.uStars, RateDialog.uComments);
            }
            else
            {
                NewUserDataHelper.Instance.CancelRating();
            }
            Close();
        }

        void RateDialog_RateOk(object sender, RoutedEventArgs e)
        {
            // The action is chosen by the name of the element that raised the event; any other
            // name does nothing.
            var targetFgName = (e.OriginalSource as FrameworkElement).Name;
            if (targetFgName == "Done")
            {
                RateDialog.GetUserRating();
                NewUserDataHelper.Instance.Rating(RateDialog.uStars, RateDialog.uComments);
                Close();
            }
            else if (targetFgName == "Back")
            {
                // Back keeps the window open and returns to the star panel.
                RateDialog.panel_Comments.Visibility = Visibility.Hidden;
                RateDialog.panel_Star.Visibility = Visibility.Visible;
                NewUserDataHelper.Instance.BackRating();
            }
        }

        void RateDialog_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
