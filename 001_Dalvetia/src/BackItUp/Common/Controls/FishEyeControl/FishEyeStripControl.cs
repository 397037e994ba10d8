using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BackItUp.Common.Controls.FishEyeControl
{
    /// <summary>
    /// A row of items to choose one from, as a fish-eye: the items near the mouse grow, the
    /// nearer the bigger, and shrink back when the mouse leaves.
    /// </summary>
    public class FishEyeStripControl : ListBox
    {
        /// <summary>How much the item under the mouse grows (0.6: to 160%).</summary>
        private const double Magnification = 0.6;

        /// <summary>How far from the mouse (in pixels) items still grow.</summary>
        private const double Reach = 120;

        /// <summary>
        /// The strip lays its items out side by side.
        /// </summary>
        public FishEyeStripControl()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Auto);
        }

        /// <summary>Grows each item by its distance to the mouse.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            for (int i = 0; i < Items.Count; i++)
            {
                FrameworkElement container = ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                if (container == null)
                {
                    continue;
                }
                double center = container.TranslatePoint(new Point(container.ActualWidth / 2, 0), this).X;
                double distance = Math.Abs(e.GetPosition(this).X - center);
                double scale = 1 + Magnification * Math.Max(0, 1 - distance / Reach);
                container.LayoutTransform = new ScaleTransform(scale, scale);
            }
        }

        /// <summary>Gives every item its own size again.</summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            for (int i = 0; i < Items.Count; i++)
            {
                FrameworkElement container = ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                if (container != null)
                {
                    container.LayoutTransform = Transform.Identity;
                }
            }
        }
    }
}
