using NBEngineLib;

namespace BackItUp.Wizard
{
    /// <summary>
    /// How a wizard starts: from the given plan, or from none (null) for a new one.
    /// </summary>
    public class WizardOptions
    {
        /// <summary>The options of a wizard that starts from jobData (null for a new plan).</summary>
        public WizardOptions(IJobData jobData)
        {
            JobData = jobData;
        }

        /// <summary>The plan the wizard starts from; null for a new plan.</summary>
        public IJobData JobData { get; private set; }
    }
}
