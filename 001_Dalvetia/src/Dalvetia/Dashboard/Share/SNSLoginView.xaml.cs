/*
 * Shows a social network sign-in page in an embedded Windows Forms web browser and catches the end
 * of the authorization. The full constructor sets the title, pulls the redirect_uri parameter out
 * of the request URL and navigates to it. After each navigation a per-site rule decides whether
 * sign-in is done: Picassa looks for "code=" in the page title, Google for a URL starting with the
 * redirect address, and Flickr for the auth services page. On a match, Picassa and Google copy the
 * response URL into the caller's AuthResponse, and the window closes with IsClosedWithoutAction
 * cleared. Every close sets the reset event so a waiting thread can go on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BackItUp.Sns;
using BackItUp.Common;
using System.Threading;
using System.Security.Permissions;


using System.Windows.Forms;
using Dalvetia.Dashboard.Contract;
using Dalvetia.Dashboard.Contract.DataItem;
using System.ComponentModel;

namespace Dalvetia.Dashboard.Share
{
    /// <summary>
    /// Interaction logic for sns login view.
    /// </summary>
    public partial class SNSLoginView : Window
    {
        /// <summary>
        /// Set only on a Picassa or Google match. It stays null otherwise, including after a Flickr
        /// sign-in.
        /// </summary>
        public string ResponseUrl { get; set; }
        private string url = string.Empty;
        public string Url
        {
            get { return this.url;  }
            private set { this.url = value; }
        }

        /// <summary>
        /// The full constructor replaces this with the caller's AuthResponse, so the response URL
        /// written in the Navigated handler reaches the caller through that object.
        /// </summary>
        private AuthResponse res = new AuthResponse();
        public AuthResponse Res
        {
            get { return this.res; }
            private set { this.res = value; }
        }
        
        private string redirectUrl = string.Empty;

        /// <summary>
        /// Starts true and only CloseSelf clears it, so a window the user closes by hand still
        /// reports true.
        /// </summary>
        private bool isClosedWithoutAction = true;
        public bool IsClosedWithoutAction
        {
            get { return this.isClosedWithoutAction; }
            private set { this.isClosedWithoutAction = value; }
        }

        public SNSLoginView()
        {
            // Exceptions from the IECacheDelete calls are swallowed so that the window still
            // initializes.
            try
            {
                BackItUp.Sns.IECacheDelete.DeleteCache();
                BackItUp.Sns.IECacheDelete.InternetSetOption(IntPtr.Zero, 42, IntPtr.Zero, 0);
            }
            catch(Exception ex)
            {
            }
            this.InitializeComponent();
        }

        public SNSLoginView(SnsSite snsSite, string url, ManualResetEvent manualResetEvent, AuthResponse authResponse) : this()
        {
            this.snsSite = snsSite;
            this.Title = string.Format(Utilities.UtilityFunctions.LoadString("IDS_ACCOUNT_SIGNIN"), snsSite.ToString());
            this.Url = url;
            this.manualResetEvent = manualResetEvent;
            // new Uri throws for a null or non-absolute url, and the constructor does not catch
            // it.
            Uri uriParams = new Uri(this.Url);
            this.GetRedirectUrl(uriParams);
            this.Res = authResponse;

            // Script errors are suppressed only for Picassa pages.
            if (snsSite == SnsSite.Picassa)
            {
                webBrowser.ScriptErrorsSuppressed = true;
            }
            webBrowser.Navigate(uriParams.AbsoluteUri);
        }

        private void GetRedirectUrl(Uri requestUrl)
        {
            string urlPms = requestUrl.AbsoluteUri;
            string[] pms = urlPms.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> pm;
            foreach (string p in pms)
            {
                pm = p.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (pm.ElementAt(0).Equals("redirect_uri"))
                {
                    string ppm = pm.ElementAt(1);
                    this.redirectUrl = Uri.UnescapeDataString(ppm);
                }
            }
        }
        
        /// <summary>
        /// The flag is cleared before Close so that the caller sees a completed sign-in once the
        /// closing handler releases it.
        /// </summary>
        private void CloseSelf()
        {
            IsClosedWithoutAction = false;
            this.Close();
        }

        private ManualResetEvent manualResetEvent;

        private SnsSite snsSite;

        /// <summary>
        /// Runs on every close, successful or not, so the thread waiting on the event is released
        /// either way.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.manualResetEvent != null)
            {
                this.manualResetEvent.Set();
            }
        }

        private void webBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            // Exceptions raised while checking a page are swallowed so that a failing check does
            // not break the browser's event.
            try
            {
                switch (this.snsSite)
                {
                    case SnsSite.Picassa:
                        {
                            System.Windows.Forms.WebBrowser wb = sender as System.Windows.Forms.WebBrowser;
                            if (wb != null)
                            {
                                string strTitle = wb.DocumentTitle;
                                // For Picassa the code arrives in the page title, so the whole
                                // title is kept as the response.
                                if (strTitle.Contains("code="))
                                {
                                    this.ResponseUrl = strTitle;
                                    this.Res.ResponseUrl = this.ResponseUrl;
                                    this.CloseSelf();
                                }
                            }
                            break;
                        }
                    case SnsSite.Google:
                        {
                            string target = this.redirectUrl;
                            // Also accepts the redirect when it is reached over https although it
                            // was registered with http.
                            string convertStr = this.redirectUrl.Replace("http://", "https://");
                            if (e.Url.ToString().StartsWith(target) || e.Url.ToString().StartsWith(convertStr))
                            {
                                this.ResponseUrl = e.Url.ToString();
                                this.Res.ResponseUrl = this.ResponseUrl;
                                this.CloseSelf();
                            }
                            break;
                        }
                    case SnsSite.Flickr:
                        {
                            // The comparison ignores case. Flickr closes without storing any
                            // response URL.
                            if (e.Url.ToString().Equals("https://www.flickr.com/services/auth/", StringComparison.OrdinalIgnoreCase))
                            {
                                this.CloseSelf();
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
