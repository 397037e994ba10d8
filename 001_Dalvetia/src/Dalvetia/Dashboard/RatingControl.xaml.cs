/*
 * Star-rating and comment panel whose three buttons all raise the same bubbling RateOk event, with
 * the clicked button as its source so a parent can tell them apart. When the star selection
 * changes, the control swaps the star panel for the comment panel and recomputes the rating as the
 * highest selected star Id. A drop below the previous rating is answered by selecting the star
 * just above the new value, with bChange guarding against re-entry while that happens.
 */
using Dalvetia.Dashboard.FivePointStar;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Threading;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// RatingControl.xaml 的交互逻辑
    /// </summary>
    public partial class RatingControl : UserControl
    {
        public int uLastStars = 0;
        public int uStars = 0;
        public string uComments = string.Empty;
        public bool bChange = true;

        // 提供类级别事件            
        public static readonly RoutedEvent RateOkEvent =
                EventManager.RegisterRoutedEvent(
                        "RateOk",
                        RoutingStrategy.Bubble,
                        typeof(RoutedEventHandler),
                        typeof(RatingControl));

        // 提供CLR事件包装
        public event RoutedEventHandler RateOk
        {
            add { AddHandler(RateOkEvent, value); }
            remove { RemoveHandler(RateOkEvent, value); }
        }

        public RatingControl()
        {
            InitializeComponent();
        }

        // 当按钮单击时引发事件    
        void Later_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(RateOkEvent, sender));
        }

        void Never_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(RateOkEvent, sender));
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(RateOkEvent, sender));
        }

        public void GetUserRating()
        {
            uComments = comments.Text;

            // Reset so that no selected star yields 0; otherwise the largest selected Id wins, so
            // stars 1, 2 and 4 selected give 4.
            uStars = 0;
            
            IEnumerable its = starsGroup.listGroup.ItemsSource;
            foreach (ItemModel item in its)
            {
                if (item.IsSelected && item.Id > uStars) 
                {
                    uStars = item.Id;
                }
            }
        }

        public void SelectItem(int star)
        {
            IEnumerable its = starsGroup.listGroup.ItemsSource;
            foreach (ItemModel item in its)
            {
                if (item.Id == star)
                {
                    item.IsSelected = true;
                }
                
            }
        }
        


        private void starsGroup_SelectedCountChange(object sender, RoutedEventArgs e)
        {
            if (bChange)
            {
                panel_Comments.Visibility = Visibility.Visible;
                panel_Star.Visibility = Visibility.Collapsed;
                GetUserRating();

                if (uStars < uLastStars)
                {
                    // Cleared so that any selection-change event caused by SelectItem below is
                    // ignored instead of recursing. With a last rating of 4 and the highest
                    // selected star now 2, star 3 is selected and uLastStars becomes 3.
                    bChange = false;
                    SelectItem(++uStars);
                }
                
                uLastStars = uStars;
                bChange = true;
            }
            // Marks the event handled so it stops bubbling past this control.
            e.Handled = true;
        }

        private void comments_TextChanged(object sender, TextChangedEventArgs e)
        {
            comments.ScrollToEnd();
        }
    }
}
