namespace BackItUp.Wizard
{
    /// <summary>
    /// What a wizard host keeps beside the plan's job data for its pages to share; no page keeps
    /// anything there yet.
    /// </summary>
    public class ExtraWizardData
    {
    }
}
