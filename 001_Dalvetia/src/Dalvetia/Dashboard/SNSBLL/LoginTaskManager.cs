// Stands in for the sign-in to the SNS sites, which goes through the sites' plug-in
// (NOSWebDSPluginLib, an OAuth sign-in in the site's own page) that this machine lacks: a login is
// refused with EAuth, as a sign-in service that can't be had; a logout hands the site's LogOut to
// its workers and is done.
using System;
using System.Threading;
using System.Windows.Threading;
using BackItUp.Sns;
using Dalvetia.Dashboard.Contract.DataItem;
using Utilities.Log;

namespace Dalvetia.Dashboard.SNSBLL
{
    /// <summary>
    /// Runs the login and logout of the SNS sites and tells Account how they ended, on the
    /// dispatcher's thread.
    /// </summary>
    public sealed class LoginTaskManager
    {
        private static readonly LoginTaskManager instance = new LoginTaskManager();

        private Dispatcher dispatcher;

        private LoginTaskManager()
        {
        }

        /// <summary>
        /// The one LoginTaskManager of the process.
        /// </summary>
        public static LoginTaskManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raised when the site wants the user to sign in on its page (the address, an event to
        /// set once the page is closed, and where the page's answer goes).
        /// </summary>
        public event Action<SnsSite, string, ManualResetEvent, AuthResponse> OnTaskAuthURL;

        /// <summary>
        /// Raised when a login ended: the site, whether it succeeded, the user's name, the error.
        /// </summary>
        public event Action<SnsSite, bool, string, ErrorInfo> OnTaskLoginCompleted;

        /// <summary>
        /// Raised when a logout ended: the site, whether it succeeded, the error.
        /// </summary>
        public event Action<SnsSite, bool, ErrorInfo> OnTaskLogoutCompleted;

        /// <summary>
        /// The thread that the events are raised on.
        /// </summary>
        public void SetDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Logs the user in to loginInfo's site; refused here (EAuth), with the error in
        /// loginInfo.ErrorInfo.
        /// </summary>
        public void InsertLoginTask(LoginInfo loginInfo)
        {
            Loger.WriteLine("LoginTaskManager.InsertLoginTask Site:{0}, no sign-in to the site here", loginInfo.Site);
            loginInfo.ErrorInfo = new ErrorInfo { ErrorType = ErrorType.Web, ErrorCode = (int)ErrorCode.EAuth };
            Raise(() => OnTaskLoginCompleted?.Invoke(loginInfo.Site, false, string.Empty, loginInfo.ErrorInfo));
        }

        /// <summary>
        /// Logs the user out of snsSite: its workers drop the user's work.
        /// </summary>
        public void InsertLogoutTask(SnsSite snsSite)
        {
            UITaskFactory.CreateTask(snsSite, WorkType.LogOut);
            Raise(() => OnTaskLogoutCompleted?.Invoke(snsSite, true, new ErrorInfo()));
        }

        private void Raise(Action action)
        {
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
