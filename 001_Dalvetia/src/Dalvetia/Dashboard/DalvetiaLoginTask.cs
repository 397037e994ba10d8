/*
 * Runs a login as a queued work task: it reads an HTTP timeout from the settings, opens a session
 * with it, and logs in with the task's stored parameter when that parameter is login data. A reply
 * with error "0" stores the returned user data locally and then lets the base task run. Any other
 * error code, or no reply at all, has the network-error handler deal with the code and aborts the
 * queue when the task sits in a container. It then returns without running the base task, and some
 * codes also raise the email or password prompts on the backup view model.
 */
using Dalvetia.Dashboard;

using Newtonsoft.Json;
using BackItUp.Common;
using Ellemex.BackItUp.Models;
using Dalvetia.Dashboard.Properties;

namespace Dalvetia.Dashboard
{
    public class DalvetiaLoginTask : WorkTask
    {
        public DalvetiaLoginTask(object param, string queueName)
            : base(param, queueName)
        {
        }

        protected override void PerformTask(object param)
        {
            int timeout = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out timeout);
            DalvetiaSession session = new DalvetiaSession(timeout);
            // The check is on the stored m_param, not on the argument passed in. For any other
            // parameter type the task returns without logging in and without calling the base
            // task.
            if (this.m_param is Dalvetia.Dashboard.NordeRix.LoginData)
            {
                Dalvetia.Dashboard.NordeRix.LoginData data = this.m_param as Dalvetia.Dashboard.NordeRix.LoginData;

                Dalvetia.Dashboard.NordeRix.UserInfo userInfo = session.Login(data);

                if (userInfo != null)
                {
                    if (userInfo.error == "0")
                    {
                        Dalvetia.Dashboard.Models.LocalDataManager.Instance.UpdateLocalUserData(userInfo);
                    }
                    else
                    {
                        if (container != null)
                        {
                            TaskQueueTable.Instance.AbortTaskQueue(this.taskName);
                        }
                        NetworkErrorOperation.DealWithNetworkError(userInfo.error, this);
                        // The error handler runs before the prompt flags are set. Code 4 raises
                        // only the password prompt, 7 raises both the email and password prompts,
                        // 8 and 9 raise only the email prompt, and every code leaves through a
                        // return.
                        if (userInfo.error == "4")
                        {
                            MobileBackupViewModel.Instance.ShowPasswordForeground = true;
                            return;
                        }
                        else if (userInfo.error == "7")
                        {
                            MobileBackupViewModel.Instance.ShowEmailForeground = true;
                            MobileBackupViewModel.Instance.ShowPasswordForeground = true;
                            return;
                        }
                        else if (userInfo.error == "8" || userInfo.error == "9")
                        {
                            MobileBackupViewModel.Instance.ShowEmailForeground = true;
                        }
                        return;
                    }
                }
                else
                {
                    // A null reply is reported as code "1000". Here the error is handled before
                    // the queue is aborted, which is the reverse of the order in the error branch
                    // above.
                    NetworkErrorOperation.DealWithNetworkError("1000", this);
                    if (container != null)
                    {
                        TaskQueueTable.Instance.AbortTaskQueue(this.taskName);
                    }
                    return;
                }

                // Reached only after a reply with error "0" has updated the local user data.
                base.PerformTask(param);
            }
        }
    }
}
