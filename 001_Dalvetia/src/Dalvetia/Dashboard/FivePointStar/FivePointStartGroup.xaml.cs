using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dalvetia.Dashboard.FivePointStar
{
    /// <summary>
    /// Five stars in a row (listGroup's items, ItemModel 1 to 5): a click on a star lights it and
    /// the stars before it, puts out those after it, and raises SelectedCountChange.
    /// </summary>
    public partial class FivePointStartGroup : UserControl
    {
        /// <summary>
        /// Raised (bubbling) when the user has changed the number of lit stars.
        /// </summary>
        public static readonly RoutedEvent SelectedCountChangeEvent =
            EventManager.RegisterRoutedEvent("SelectedCountChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FivePointStartGroup));

        private readonly List<ItemModel> stars = new List<ItemModel>();

        /// <summary>
        /// Five stars, none lit.
        /// </summary>
        public FivePointStartGroup()
        {
            InitializeComponent();
            for (int id = 1; id <= 5; id++)
            {
                stars.Add(new ItemModel { Id = id });
            }
            listGroup.ItemsSource = stars;
        }

        /// <summary>
        /// The user changed the number of lit stars.
        /// </summary>
        public event RoutedEventHandler SelectedCountChange
        {
            add { AddHandler(SelectedCountChangeEvent, value); }
            remove { RemoveHandler(SelectedCountChangeEvent, value); }
        }

        private void Star_Click(object sender, RoutedEventArgs e)
        {
            int clicked = ((ItemModel)((FrameworkElement)sender).DataContext).Id;
            foreach (ItemModel star in stars)
            {
                star.IsSelected = star.Id <= clicked;
            }
            RaiseEvent(new RoutedEventArgs(SelectedCountChangeEvent, this));
        }
    }
}
