/*
 * Handles a notice that one backup plan has changed. It reads a JSON string holding a plan ID,
 * fetches that plan through DalvetiaSession, and then updates the matching local plan or adds it
 * as a new plan to LocalDataManager and the view model. When auto-backup is requested, it then
 * starts a backup for each UI entry of that plan. The success path and every early exit call
 * base.PerformTask. The early exits and the non-string branch also call
 * MobileWifiService.Instance.ClearDownloadPath with 0, or with 2 when the user has no login token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Models;
using Utilities.Log;
using UserDataCollection.HttpHelper;

namespace Dalvetia.Dashboard
{
    public class PlanIDInfo
    {
        public string planID { get; set; }
        public string device_id { get; set; }
    }
    /// <summary>
    /// Add to support auto-backup function, once the mobile app changes the backup plan, Dashboard will do backup automatically.
    /// </summary>
    public class GetPlanByIdTask : WorkTask 
    {
        private bool m_bAutoBackup;

        public GetPlanByIdTask(object param, bool bAutobackup = false)
            : base(param, "GetOnePlan")
        {
            // Set once at construction. It decides whether the plan's backup starts after it is
            // fetched.
            m_bAutoBackup = bAutobackup;
        }

        protected override void PerformTask(object param)
        {
            if (m_param is string)
            {
                Loger.WriteLine("GetPlanByIdTask.PerformTask param{0}", m_param);
                if (m_param == null)
                {
                    base.PerformTask(param);
                    MobileWifiService.Instance.ClearDownloadPath(0);
                    return;
                }
                // An empty stored token means no user is signed in. In that case the task
                // completes without contacting the server and passes 2 instead of 0.
                if (System.String.IsNullOrEmpty(Dashboard.Models.LocalDataManager.Instance.LocalUserData.token))
                {
                    base.PerformTask(param);
                    Loger.WriteLine("GetPlanByIdTask.PerformTask User not login");
                    MobileWifiService.Instance.ClearDownloadPath(2);
                    return;
                }
                // The session timeout comes from the MobileHttpTimeout setting, parsed as an
                // integer.
                int iTimeout = 60;
                int.TryParse(Dashboard.Properties.Settings.Default.MobileHttpTimeout, out iTimeout);
                DalvetiaSession session = new DalvetiaSession(iTimeout);
                // Only planID is read from the deserialized JSON. device_id is not used in this
                // method.
                PlanIDInfo planIDInfo = JsonHelper.DeSerialize<PlanIDInfo>(m_param as string);
                MobileBackupPlanWrapper planWrapper = session.GetPlanById(planIDInfo.planID);

                // If the fetch returns null, nothing local changes and the task ends the same way
                // as for a missing parameter.
                if (planWrapper == null)
                {
                    base.PerformTask(param);
                    Loger.WriteLine("GetPlanByIdTask.PerformTask planWrapper == null");
                    MobileWifiService.Instance.ClearDownloadPath(0);
                    return;
                }
                Loger.WriteLine("GetPlanByIdTask.PerformTask function called, and planWrapper id is {0}", planWrapper.id);
                //Insert or update new backup plan.
                bool bUpdated = false;
                // Plans are matched by id. The first local plan with that id is updated in place
                // and the search stops.
                foreach (MobileBackupPlanWrapper plan in LocalDataManager.Instance.LocalMobileBackupPlans)
                {
                    if (planWrapper.id == plan.id)
                    {
                        bUpdated = true;
                        plan.Update(planWrapper);
                        break;
                    }
                }
                // Only a new plan needs its body parsed into planInfo before it is stored and
                // wrapped in a MobileBackupPlanUI. An existing plan is refreshed through
                // plan.Update instead.
                if (!bUpdated)
                {
                    planWrapper.planInfo = JsonHelper.DeSerialize<MobileBackupPlan>(planWrapper.body);
                    LocalDataManager.Instance.LocalMobileBackupPlans.Add(planWrapper);
                    MobileBackupPlanUI ui = new MobileBackupPlanUI(planWrapper);
                    MobileBackupViewModel.Instance.AddPlan(ui);
                }

                // Try auto backup.
                if (m_bAutoBackup)
                {
                    // Works on a copy of MyPlans, so changes to the collection during onBackup
                    // don't affect this loop. Every entry with the matching id starts a backup,
                    // not just the first one.
                    List<MobileBackupPlanUI> list = MobileBackupViewModel.Instance.MyPlans.ToList();
                    foreach (MobileBackupPlanUI mbpUI in list)
                    {
                        if (mbpUI.PlanWrapper.id == planWrapper.id)
                        {
                            Loger.WriteLine("GetPlanByIdTask.PerformTask function called, and start to backup");
                            mbpUI.onBackup();
                        }
                    }
                }

                // On the success path the task completes only after the plan is stored and any
                // backup has been started.
                base.PerformTask(param);
            }
            else
            {
                // Reached for any m_param that isn't a string, null included.
                base.PerformTask(param);
                MobileWifiService.Instance.ClearDownloadPath(0);
            }
        }
    }
}
