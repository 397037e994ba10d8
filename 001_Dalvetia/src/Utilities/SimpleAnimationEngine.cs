using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Utilities
{
    /// <summary>
    /// The entrance animation of the dashboard's pages.
    /// </summary>
    public static class SimpleAnimationEngine
    {
        private static readonly Duration FadeInDuration = new Duration(TimeSpan.FromMilliseconds(300));

        /// <summary>
        /// Fades element in from transparent; callback, when given, runs once the fade is done.
        /// </summary>
        public static void ShowAnimation(UIElement element, Action callback)
        {
            if (element == null)
            {
                return;
            }

            var fadeIn = new DoubleAnimation(0.0, 1.0, FadeInDuration);
            if (callback != null)
            {
                fadeIn.Completed += (sender, e) => callback();
            }
            element.BeginAnimation(UIElement.OpacityProperty, fadeIn);
        }
    }
}
