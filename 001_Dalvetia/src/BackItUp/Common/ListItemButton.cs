using System.Windows.Controls;

namespace BackItUp.Common
{
    /// <summary>
    /// A button of a list of wizard pages; its Tag holds the WizardPage that it opens.
    /// </summary>
    public class ListItemButton : Button
    {
    }
}
