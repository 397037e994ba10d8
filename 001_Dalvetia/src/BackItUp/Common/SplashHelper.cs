using System.Windows;

namespace BackItUp.Common
{
    /// <summary>
    /// The dashboard's splash screen, which also serves as its about box.
    /// </summary>
    public static class SplashHelper
    {
        /// <summary>
        /// Shows the splash screen; it closes by itself (fading out) when autoClose, else when the
        /// application has loaded.
        /// </summary>
        public static void Show(bool autoClose)
        {
            new SplashScreen("Resources/Images/splash.png").Show(autoClose);
        }
    }
}
