using System.Collections.ObjectModel;
using Ellemex.BackItUp.Models;

namespace Ellemex.BackItUp.ViewModels
{
    /// <summary>
    /// The lists behind DataManager: all the engine's plans (JobList), split into backup plans
    /// (BackupJobList) and sync plans (SyncJobList), and the plans' backups (BackupList).
    /// </summary>
    public class DataCenter
    {
        /// <summary>All the plans that the engine's history holds.</summary>
        public ObservableCollection<UIJobData> JobList { get; } = new ObservableCollection<UIJobData>();

        /// <summary>The backup plans.</summary>
        public ObservableCollection<UIJobData> BackupJobList { get; } = new ObservableCollection<UIJobData>();

        /// <summary>The sync plans.</summary>
        public ObservableCollection<UIJobData> SyncJobList { get; } = new ObservableCollection<UIJobData>();

        /// <summary>The plans' backups.</summary>
        public ObservableCollection<UIJobData> BackupList { get; } = new ObservableCollection<UIJobData>();
    }
}
