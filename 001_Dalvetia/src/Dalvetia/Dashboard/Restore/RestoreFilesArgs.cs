
/*
 * Carries restore selections: a plan whose job data supplies the job name and guid, plus a chosen
 * backup guid, restore job, count and location path.
 */
namespace Dalvetia.Dashboard.Restore
{
    public class RestoreFilesArgs
    {
        public PlanListItemViewModel Plan { get; set; }
        public string JobName
        {
            // Null when no plan is set or the plan has no job data.
            get { return Plan != null && Plan.UIJobData != null ? Plan.UIJobData.Name : null; }
        }
        public string JobGuid
        {
            get { return Plan != null && Plan.UIJobData != null ? Plan.UIJobData.JobGuid : null; }            
        }

        public string SelectedBackupGuid { get; set; }

        public int totalCount { get; set; }

        public NBEngineLib.IJobData SelectedRestoreJob { get; set; }

        public string LocationPath { get; set; }

        ~RestoreFilesArgs()
        {
        }
    }
}
