/*
 * Loads the work log for the settings log tab on a background task, and exposes the text and a
 * busy flag through change notifications.
 */
using System;
using BackItUp.Common;
using System.Threading.Tasks;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    public class LogSettings : ModelBase, ISettingsTabItemController
    {
        /// <summary>
        /// Returns true at once, before the log has arrived. IsWaiting stays true while the task
        /// runs. A null or empty log is shown as the no-log text, and every occurrence of the sync
        /// title is replaced by the smart copy title.
        /// </summary>
        public bool LoadData()
        {
            Task.Factory.StartNew(() =>
            {
                IsWaiting = true;
                LogContent = WorkLogHelper.GetContent();

                if (String.IsNullOrEmpty(LogContent))
                    LogContent = Utilities.UtilityFunctions.LoadString("IDS_NO_LOG");
                var sync = Utilities.UtilityFunctions.LoadString("IDS_SYNC_TITLE");
                var smartCopy = Utilities.UtilityFunctions.LoadString("IDS_SMART_COPY");

                LogContent = LogContent.Replace(sync, smartCopy);
                IsWaiting = false;
            });
            return true;
        }

        private string _logContent;
        public string LogContent
        {
            get { return _logContent; }
            set {
                _logContent = value; 
                OnPropertyChanged ("LogContent");
            }
        }

        private bool _isWaiting;
        public bool IsWaiting
        {
            get { return _isWaiting; }
            set
            {
                if (_isWaiting != value)
                {
                    _isWaiting = value;
                    OnPropertyChanged("IsWaiting");
                }
            }
        }
    }
}
