/*
 * Registers four attached double properties, GridWidth, GridHeight, CustomHeight and CustomWidth,
 * each with the static Get/Set pair that XAML calls when the property is set on an element or read
 * in a binding. No metadata or change callback is given, so this class only stores the values: an
 * element that never had one set reads 0, and whatever uses them must read them itself.
 */
using System.Windows;

namespace BackItUp.Common.XamlHelpers {

    public static class CustomBtnHelper {
        /// <summary>
        /// The owner type is this static class, and the name string must match the suffix of the
        /// Get/Set accessors so that the XAML parser can find them.
        /// </summary>
        public static readonly DependencyProperty GridWidthProperty = DependencyProperty.RegisterAttached("GridWidth", typeof(double), typeof(CustomBtnHelper));

        public static double GetGridWidth(DependencyObject obj) {
            return (double)obj.GetValue(GridWidthProperty);
        }

        public static void SetGridWidth(DependencyObject obj, double value) {
            obj.SetValue(GridWidthProperty, value);
        }

        public static readonly DependencyProperty GridHeightProperty = DependencyProperty.RegisterAttached("GridHeight", typeof(double), typeof(CustomBtnHelper));

        public static double GetGridHeight(DependencyObject obj) {
            return (double)obj.GetValue(GridHeightProperty);
        }

        public static void SetGridHeight(DependencyObject obj, double value) {
            obj.SetValue(GridHeightProperty, value);
        }

        public static readonly DependencyProperty CustomHeightProperty = DependencyProperty.RegisterAttached("CustomHeight", typeof(double), typeof(CustomBtnHelper));

        public static double GetCustomHeight(DependencyObject obj) {
            return (double)obj.GetValue(CustomHeightProperty);
        }

        public static void SetCustomHeight(DependencyObject obj, double value) {
            obj.SetValue(CustomHeightProperty, value);
        }

        public static readonly DependencyProperty CustomWidthProperty = DependencyProperty.RegisterAttached("CustomWidth", typeof(double), typeof(CustomBtnHelper));

        public static double GetCustomWidth(DependencyObject obj) {
            return (double)obj.GetValue(CustomWidthProperty);
        }

        public static void SetCustomWidth(DependencyObject obj, double value) {
            obj.SetValue(CustomWidthProperty, value);
        }
    }
}
