using System.Windows.Controls.Primitives;

namespace UIControls
{
    /// <summary>
    /// The main window's side menu button: a toggle button that stays checked while its page is
    /// shown.
    /// </summary>
    public class ToggleImageButton : ToggleButton
    {
    }
}
