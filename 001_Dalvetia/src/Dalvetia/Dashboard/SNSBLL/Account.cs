/*
 * Turns login and logout requests for social sites into tasks on the shared LoginTaskManager
 * singleton, then reacts to that manager's callbacks. The constructor subscribes three handlers:
 * one shows the auth dialog, one handles login completion and one handles logout completion. Three
 * fields carry state between these steps: the entry point stored by Login, and the site and
 * closed-without-action flag recorded by the auth handler. The completion handler reads all three.
 * After a result, the shared service container and status view models are refreshed and follow-up
 * UI tasks are queued; LoginCompletedEvent is raised only for a successful login of the site
 * recorded by the auth handler.
 */
using System;

using BackItUp.Sns.UIModel;
using BackItUp.Sns;
using Dalvetia.Dashboard.Contract.DataItem;
using System.Windows;
using System.Threading;
using Dalvetia.Dashboard.Share;
using BackItUp.Common;

namespace Dalvetia.Dashboard.SNSBLL
{
    /// <summary>
    /// Help for xaml binding
    /// </summary>
    public sealed class Account
    {
        #region Event Handlers
        public event LoginComplectedEventHandler LoginCompletedEvent;
        #endregion

        #region private methods
        private void OnLoginComplected(LoginComplectedEventArg e)
        {
            // The null check keeps a raise with no subscribers from throwing.
            if(null != LoginCompletedEvent)
               LoginCompletedEvent (this, e);
        }
        #endregion


        #region public methods & properties
        /// <summary>
        /// Constructor
        /// </summary>
        public Account()
        {
            // Reading Dispatcher requires Application.Current to be non-null, so an Account can
            // only be built inside a running WPF application.
            LoginTaskManager.Instance.SetDispatcher(Application.Current.Dispatcher);
            // Each Account instance adds its own handlers to the singleton, so each live instance
            // reacts to every task the manager reports.
            LoginTaskManager.Instance.OnTaskAuthURL += new Action<SnsSite, string, ManualResetEvent,AuthResponse>(Instance_OnTaskAuthURL);
            LoginTaskManager.Instance.OnTaskLoginCompleted += new Action<SnsSite, bool, string, ErrorInfo>(Instance_OnTaskLoginCompleted);
            LoginTaskManager.Instance.OnTaskLogoutCompleted += new Action<SnsSite, bool, ErrorInfo>(Instance_OnTaskLogoutCompleted);
        }

        ~Account()
        {
            // Delegate removal matches by target and method, so a newly built delegate removes the
            // one added in the constructor.
            LoginTaskManager.Instance.OnTaskAuthURL -= new Action<SnsSite, string, ManualResetEvent,AuthResponse>(Instance_OnTaskAuthURL);
            LoginTaskManager.Instance.OnTaskLoginCompleted -= new Action<SnsSite, bool, string, ErrorInfo>(Instance_OnTaskLoginCompleted);
            LoginTaskManager.Instance.OnTaskLogoutCompleted -= new Action<SnsSite, bool, ErrorInfo>(Instance_OnTaskLogoutCompleted);
        }

        /// <summary>
        /// Facebook/Flickr/YouTube login
        /// </summary>
        public void Login(BaseService service,LoginEntryPoint loginEntryPoint)
        {
            if (null == service)
                return;

            // An inaccessible service returns silently and no task is queued.
            if (!service.IsAccessable)
                return;

            LoginInfo loginInfo = new LoginInfo();
            loginInfo.Site = service.SnsSite;

            // Kept in a field because the result arrives later through
            // Instance_OnTaskLoginCompleted, which reports it to analytics and the event and
            // resets it to Other only after a matching successful login.
            this.loginEntryPoint = loginEntryPoint;
            LoginTaskManager.Instance.InsertLoginTask(loginInfo);
        }       

        /// <summary>
        /// Facebook/Flickr/YouTube logout
        /// </summary>
        public void Logout(BaseService service)
        {
            if (null == service)
                return;

            // Unlike Login, no IsAccessable check is made before queuing the logout.
            LoginTaskManager.Instance.InsertLogoutTask(service.SnsSite);
        }


        #endregion

        #region private methods
        /// <summary>
        /// Holds a boxed SnsSite set by the auth handler; it stays null until that handler runs and
        /// is compared with the completed site before follow-up tasks are queued.
        /// </summary>
        private object loginSite;
        /// <summary>
        /// Set from the login dialog and cleared by the next login completion, which then skips all
        /// processing.
        /// </summary>
        private bool isClosedWithoutAction = false;
        private LoginEntryPoint loginEntryPoint = LoginEntryPoint.Other;
        /// <summary>
        /// Copies the given service's state into the container's instance for the same site, then
        /// refreshes the services view and both status models; the ref parameter is never
        /// reassigned.
        /// </summary>
        private void UpdateService(ref BaseService service)
        {
            BaseService origService = SNSConsistentControler.Instance.Container.GetService(service.SnsSite);

            if (null != origService)
                origService.Update(service);

            if (null != SNSConsistentControler.Instance.Container.ServicesView)
                SNSConsistentControler.Instance.Container.ServicesView.Refresh();

            SocialViewModel.Instance.RefreshStatus();
            SocialTask.Instance.RefreshStatus();
        }

        /// <summary>
        /// Writes one message to both the upload and download info of the container's service; a
        /// site not in the container gets no message.
        /// </summary>
        private void DisplayErrorMessage(SnsSite snsSite, ErrorInfo errorInfo)
        {
            BaseService service = SNSConsistentControler.Instance.Container.GetService(snsSite);

            if (null != service)
            {
                string message = WebAdapter.GetErrorMessage(errorInfo.ToErrorCodeEnum());
                service.UploadProcessInfo.Message = message;
                service.DownloadProcessInfo.Message = message;
            }
        }

        private void Instance_OnTaskAuthURL(SnsSite snsSite, string url, ManualResetEvent manualResetEvent, AuthResponse authResponse)
        {
            if (null != manualResetEvent)
            {
                SNSLoginView loginview = new SNSLoginView(snsSite, url, manualResetEvent, authResponse);
                // ShowDialog blocks this handler until the dialog closes, so the site and closed
                // flag are recorded only afterwards.
                loginview.ShowDialog();
                loginSite = snsSite;
                isClosedWithoutAction = loginview.IsClosedWithoutAction;
            }
            else
                loginSite = snsSite;
        }

        private void Instance_OnTaskLogoutCompleted(SnsSite snsSite, bool isLogoutSuccessfully, ErrorInfo errorInfo)
        {
            BaseService service = ModelHelper.GetService(snsSite);

            if (null != service)
            {
                // The service is reset, pushed into the container and then resynchronized.
                service.Reset();
                UpdateService(ref service);
                UITaskFactory.CreateTask(snsSite, WorkType.Synchromize);               
            }

            // The success flag here is whether a service was found for the site, not
            // isLogoutSuccessfully.
            SendGoogleAnalyticsAboutLoginLogout(snsSite, loginEntryPoint, false, null != service);
        }

        private void SendGoogleAnalyticsAboutLoginLogout(SnsSite snsSite, LoginEntryPoint type, bool isLogin, bool isSuccess)
        {
                // A Flickr sign-in from SharePage sends ("Share Flickr", 1, "Share", "Sign in",
                // "0"); from any other entry point it sends ("Save", 1, "Flickr", "Sign in", "0").
                // Sign-out sends 2 and "Sign out", and other sites send nothing.
                switch (snsSite)
                {
                    case SnsSite.Facebook:
                        AnalyticsHelper.TrackEvent(type == LoginEntryPoint.SharePage ? "Share Facebook" : "Save", isLogin ? 1 : 2, type == LoginEntryPoint.SharePage ? "Share" : "Facebook", isLogin ? "Sign in" : "Sign out", "0");
                        break;
                    case SnsSite.Flickr:
                        AnalyticsHelper.TrackEvent(type == LoginEntryPoint.SharePage ? "Share Flickr" : "Save", isLogin ? 1 : 2, type == LoginEntryPoint.SharePage ? "Share" : "Flickr", isLogin ? "Sign in" : "Sign out", "0");
                        break;
                    case SnsSite.Youtube:
                        AnalyticsHelper.TrackEvent(type == LoginEntryPoint.SharePage ? "Share YouTube" : "Save", isLogin ? 1 : 2, type == LoginEntryPoint.SharePage ? "Share" : "YouTube", isLogin ? "Sign in" : "Sign out", "0");
                        break;
                    default:
                        break;
                }
        }
         
        private void Instance_OnTaskLoginCompleted(SnsSite snsSite, bool isLoginSuccessfully, string username, ErrorInfo errorInfo)
        {
            // Analytics goes out before any check, so even a dialog closed without action is
            // tracked as a sign-in.
            SendGoogleAnalyticsAboutLoginLogout(snsSite, loginEntryPoint, true, isLoginSuccessfully);

            // A dialog closed without action ends processing here: no error message and no service
            // update.
            if (isClosedWithoutAction)
            {
                isClosedWithoutAction = false;
                return;
            }

            if (errorInfo.ErrorCode != ErrorInfo.ErrorCodeSuccess)
            {
                DisplayErrorMessage(snsSite, errorInfo);
            }
            else
            {

                BaseService service = ModelHelper.GetService(snsSite);

                if (null != service)
                {
                    // An empty or null username is stored as a single space.
                    service.Loginname = string.IsNullOrEmpty(username) ? " " : username;
                    service.IsLogin = isLoginSuccessfully;
                    
                    

                    bool AutoDownloadSetting = false;
                    // Sites other than Facebook and Flickr keep auto-download off.
                    switch (snsSite)
                    {
                        case SnsSite.Facebook:
                            AutoDownloadSetting = SettingsViewModel.Instance.SaveSettings.IsAutoDownloadFromFacebook;
                            break;

                        case SnsSite.Flickr:
                            AutoDownloadSetting = SettingsViewModel.Instance.SaveSettings.IsAutoDownloadFromFlickr;
                            break;

                       
                    }
                    service.IsAutoDownload = AutoDownloadSetting;

                    UpdateService(ref service);

                    if (isLoginSuccessfully)
                    {
                        // Follow-up tasks and the event run only when the auth handler recorded
                        // this same site; the cast unboxes the stored value.
                        if(loginSite != null && snsSite == (SnsSite)loginSite)
                        {
                            UITaskFactory.CreateTask(service.SnsSite, WorkType.Save_UpdateExpiredMediaItem);
                            UITaskFactory.CreateTask(service.SnsSite, WorkType.CheakQuoto);
                            
                            if (service.IsDownloadSupported)
                            {
                                UITaskFactory.CreateTask(service.SnsSite, WorkType.CheckRemind);
                            }

                            OnLoginComplected(new LoginComplectedEventArg()
                            {
                                LoginSite = snsSite,
                                LoginEntryPoint = loginEntryPoint
                            });

                            // The entry point resets so a later login without a new Login call
                            // reports Other.
                            loginEntryPoint = LoginEntryPoint.Other;
                        }
                    }
                   
                }
            }
        }
        #endregion

    }
}
