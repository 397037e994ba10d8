using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dalvetia.Dashboard.FileExplorer
{
    /// <summary>
    /// The looks that the explorer builds in code: the headers of a sorted column, and the
    /// shell's icons as images.
    /// </summary>
    public static class FileExplorerStyle
    {
        private static Style sortAscStyle;
        private static Style sortDescStyle;

        /// <summary>
        /// The header of a column of element sorted ascending: a line above its title.
        /// </summary>
        public static Style GetSortAscStyle(FrameworkElement element)
        {
            return sortAscStyle ?? (sortAscStyle = CreateSortStyle(new Thickness(0, 2, 0, 0)));
        }

        /// <summary>
        /// The header of a column of element sorted descending: a line below its title.
        /// </summary>
        public static Style GetSortDescStyle(FrameworkElement element)
        {
            return sortDescStyle ?? (sortDescStyle = CreateSortStyle(new Thickness(0, 0, 0, 2)));
        }

        /// <summary>
        /// The icon as an image that WPF shows; null for no icon or one that can't be read.
        /// </summary>
        public static ImageSource ToImageSource(Icon icon)
        {
            if (icon == null)
            {
                return null;
            }
            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        private static Style CreateSortStyle(Thickness line)
        {
            Style style = new Style(typeof(GridViewColumnHeader));
            style.Setters.Add(new Setter(Control.BorderBrushProperty, System.Windows.SystemColors.HighlightBrush));
            style.Setters.Add(new Setter(Control.BorderThicknessProperty, line));
            style.Seal();
            return style;
        }
    }
}
