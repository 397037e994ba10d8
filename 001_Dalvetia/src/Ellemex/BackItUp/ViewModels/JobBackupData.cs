/*
 * Pairs one UIJobData job with a list of UIJobData backup entries; the constructor starts the list
 * empty rather than null, though its setter accepts any value.
 */
using System.Collections.Generic;
using Ellemex.BackItUp.Models;

namespace Ellemex.BackItUp.ViewModels
{
    public class JobBackupData
    {
        public JobBackupData()
        {
            backupDataList = new List<UIJobData>();
        }

        private Ellemex.BackItUp.Models.UIJobData jobData;

        public Ellemex.BackItUp.Models.UIJobData JobData
        {
            get { return jobData; }
            set { jobData = value; }
        }

        private List<UIJobData> backupDataList;

        public List<UIJobData> BackupDataList
        {
            get { return backupDataList; }
            set { backupDataList = value; }
        }
    }    
}
