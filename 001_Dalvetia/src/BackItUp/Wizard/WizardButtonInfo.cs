namespace BackItUp.Wizard
{
    /// <summary>
    /// How a wizard page shows one of its buttons (IWizardPage.Buttons); a page names the buttons
    /// it has.
    /// </summary>
    public class WizardButtonInfo
    {
    }
}
