using System.Windows.Controls;

namespace UIControls
{
    /// <summary>
    /// The text box of the sign-in and register forms; the page checks its text on TextChanged
    /// and LostFocus.
    /// </summary>
    public class VerifyTextBox : TextBox
    {
    }
}
