using System;
using System.Windows;
using System.Windows.Controls;
using BackItUp.WebAccess;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.DateModel;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Called when a sign-in to a cloud drive ended: the account's e-mail, whether it is now
    /// authorized, and the drive's name.
    /// </summary>
    public delegate void WebAccessLoginCompletedEventHandler(string email, bool isAuthorize, string cloudName);

    /// <summary>
    /// A cloud drive account (Dropbox, OneDrive) as the dashboard uses it: its client, and the
    /// sign-in, which shows the drive's authorization page and keeps the account with
    /// WebAccessManager, and among the devices, once the drive authorized the dashboard.
    /// </summary>
    public class WebAccessLoginHelper
    {
        private readonly string planId;
        private readonly bool isBackup;
        private bool isCompleted;

        /// <summary>
        /// The account of the site whose client keeps its authorization in tokenPath; with an
        /// empty tokenPath, the site's first known account, else a new one. planId names the
        /// phone backup plan that the sign-in is for, if any; isBackup asks the drive to
        /// authorize the backup app.
        /// </summary>
        public WebAccessLoginHelper(SnsSite site, string planId, string tokenPath, bool isBackup)
        {
            this.planId = planId;
            this.isBackup = isBackup;
            WebAccessBase = string.IsNullOrEmpty(tokenPath) ? WebAccessManager.Instance.GetClient(site) : null;
            WebAccessBase = WebAccessBase ?? WebAccessManager.Instance.CreateClient(site, tokenPath);
        }

        /// <summary>Raised once when the sign-in ended (authorized, or the page closed).</summary>
        public event WebAccessLoginCompletedEventHandler LoginCompleted;

        /// <summary>The account's client; null for a site that has none.</summary>
        public WebAccessBase WebAccessBase { get; private set; }

        /// <summary>
        /// The account of the site among the dashboard's devices; null for a site that has no
        /// client.
        /// </summary>
        public static WebAccessLoginHelper Create(SnsSite site)
        {
            var helper = new WebAccessLoginHelper(site, null, string.Empty, false);
            return helper.WebAccessBase == null ? null : helper;
        }

        /// <summary>
        /// Shows the drive's authorization page; each page the drive sends the user to is offered
        /// to the client, and once the client is authorized the account is kept and the page
        /// closes. LoginCompleted tells how it ended.
        /// </summary>
        public void Login()
        {
            string url = WebAccessBase == null ? null : WebAccessBase.GetAuthorizationUrl(isBackup);
            if (string.IsNullOrEmpty(url))
            {
                Loger.WriteLine("WebAccessLoginHelper.Login: no authorization page for plan {0}", planId);
                Complete(false);
                return;
            }

            var browser = new WebBrowser();
            var window = new Window
            {
                Title = WebAccessBase.SiteName,
                Content = browser,
                Width = 800,
                Height = 600,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            browser.Navigated += (sender, e) =>
            {
                WebAccessBase.FinishLogin(e.Uri.ToString());
                if (WebAccessBase.IsAuthorized(false))
                {
                    WebAccessBase.GetAccountInfo();
                    WebAccessManager.Instance.Add(WebAccessBase);
                    DeviceManager.AddClouds();
                    Complete(true);
                    window.Close();
                }
            };
            window.Closed += (sender, e) => Complete(false);
            browser.Navigate(new Uri(url));
            window.ShowDialog();
        }

        private void Complete(bool isAuthorize)
        {
            if (isCompleted)
            {
                return;
            }
            isCompleted = true;
            WebAccessLoginCompletedEventHandler handler = LoginCompleted;
            if (handler != null)
            {
                handler(WebAccessBase == null ? null : WebAccessBase.LoginEmail, isAuthorize, WebAccessBase == null ? null : WebAccessBase.SiteName);
            }
        }
    }
}
