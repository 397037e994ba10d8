using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.DateModel;
using Utilities.Log;

namespace BackItUp.WebAccess
{
    /// <summary>
    /// Called with the progress of a cloud drive's download for a phone backup plan.
    /// </summary>
    public delegate void WebAccessDownloadProgressChangedEventHandler(double percent, TaskState webAccessState, string planID, SnsSite site);

    /// <summary>
    /// The cloud drive accounts that the user signed in to (Dropbox, OneDrive): a client each,
    /// kept from one run to the next in a folder of its own under the users' folder
    /// (Users\site\account id), where the client keeps its authorization; their downloads, which
    /// the dashboard asks for through WebManager (WebAccessTask), a DownloadHelper a plan (a new
    /// one, with the account's client of the time, for each run); and their progress.
    /// </summary>
    public class WebAccessManager
    {
        private static readonly WebAccessManager instance = new WebAccessManager();
        private readonly List<WebAccessBase> clients = new List<WebAccessBase>();
        private readonly Dictionary<string, DownloadHelper> downloads = new Dictionary<string, DownloadHelper>();

        private WebAccessManager()
        {
            WebManager.Instance.Subscribe<WebAccessTask>(OnDownloadTask);
        }

        /// <summary>The one manager of the dashboard.</summary>
        public static WebAccessManager Instance
        {
            get { return instance; }
        }

        /// <summary>Raised with the progress of a cloud download (from the transfer workers).</summary>
        public event WebAccessDownloadProgressChangedEventHandler DownloadProgressChanged;

        /// <summary>The folder that holds the accounts' folders.</summary>
        public static string UsersFolder
        {
            get { return Environment.ExpandEnvironmentVariables(@"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Users\"); }
        }

        /// <summary>
        /// Loads the accounts that were signed in to before, a client each; the folders of
        /// sign-ins that never got an authorization are dropped.
        /// </summary>
        public void Init()
        {
            lock (clients)
            {
                clients.ForEach(o => o.Dispose());
                clients.Clear();
                foreach (SnsSite site in new[] { SnsSite.Dropbox, SnsSite.OneDrive })
                {
                    string siteFolder = Path.Combine(UsersFolder, site.ToString());
                    if (!Directory.Exists(siteFolder))
                    {
                        continue;
                    }
                    foreach (string accountFolder in Directory.GetDirectories(siteFolder))
                    {
                        WebAccessBase client = CreateClient(site, accountFolder);
                        if (client != null && client.IsAuthorized(false))
                        {
                            clients.Add(client);
                            continue;
                        }
                        if (client != null)
                        {
                            client.Dispose();
                        }
                        DeleteFolder(accountFolder);
                    }
                }
                Loger.WriteLine("WebAccessManager.Init: {0} accounts", clients.Count);
            }
        }

        /// <summary>
        /// A client of the site on the account folder tokenPath, or on a new account folder when
        /// tokenPath is empty; null for a site that has no client.
        /// </summary>
        public WebAccessBase CreateClient(SnsSite site, string tokenPath)
        {
            if (string.IsNullOrEmpty(tokenPath))
            {
                tokenPath = Path.Combine(UsersFolder, site.ToString(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(tokenPath);
            }
            switch (site)
            {
                case SnsSite.Dropbox:
                    return new DropboxHelper(tokenPath, true);
                case SnsSite.OneDrive:
                    return new OneDriveHelper(tokenPath, true);
                default:
                    return null;
            }
        }

        /// <summary>The first account of the site; null when there is none.</summary>
        public WebAccessBase GetClient(SnsSite site)
        {
            lock (clients)
            {
                return clients.FirstOrDefault(o => o.SnsSite == site);
            }
        }

        /// <summary>Keeps a client whose account was just signed in to.</summary>
        public void Add(WebAccessBase client)
        {
            lock (clients)
            {
                if (client != null && !clients.Contains(client))
                {
                    clients.Add(client);
                }
            }
        }

        /// <summary>
        /// Whether the account (its e-mail) of the site holds a valid authorization; checkExpired
        /// renews it with the site first.
        /// </summary>
        public bool IsAuthorized(string account, SnsSite site, bool checkExpired)
        {
            WebAccessBase client = Find(account, site);
            return client != null && client.IsAuthorized(checkExpired);
        }

        /// <summary>
        /// Signs the account of the site out and forgets it, with its folder.
        /// </summary>
        public void Remove(string account, SnsSite site)
        {
            WebAccessBase client = Find(account, site);
            if (client == null)
            {
                return;
            }
            lock (clients)
            {
                clients.Remove(client);
            }
            client.LogOut();
            client.Dispose();
            string accountId = GetAccountId(client);
            if (accountId.Length > 0)
            {
                DeleteFolder(Path.Combine(UsersFolder, site.ToString(), accountId));
            }
        }

        /// <summary>
        /// Passes a transfer worker's progress on to DownloadProgressChanged.
        /// </summary>
        public void UpdateProgress(TaskProgress progress)
        {
            WebAccessDownloadProgressChangedEventHandler handler = DownloadProgressChanged;
            if (handler != null && progress != null)
            {
                handler(progress.Progress, progress.TaskState, progress.PlanID, progress.SnsSite);
            }
        }

        /// <summary>
        /// Starts the download of a plan's backup with its account's client, or cancels the
        /// plan's download when the task names the plan only; a site without a signed-in account
        /// ends the plan's download failed.
        /// </summary>
        private void OnDownloadTask(WebAccessTask task)
        {
            DownloadHelper download;
            lock (downloads)
            {
                downloads.TryGetValue(task.PlanID ?? string.Empty, out download);
                if (task.CloudPath == null)
                {
                    if (download != null)
                    {
                        download.CancelDownload();
                    }
                    return;
                }
                WebAccessBase client = Find(task.CloudAccount, task.Site) ?? GetClient(task.Site);
                if (client == null)
                {
                    Loger.WriteLine("WebAccessManager: no {0} account for plan {1}", task.Site, task.PlanID);
                    UpdateProgress(new TaskProgress { Progress = 100, TaskState = TaskState.Failed, PlanID = task.PlanID, SnsSite = task.Site });
                    return;
                }
                if (download == null || !download.IsRunning)
                {
                    download = new DownloadHelper(client) { PlanID = task.PlanID };
                    downloads[task.PlanID ?? string.Empty] = download;
                }
            }
            download.StartDownload(task);
        }

        private WebAccessBase Find(string account, SnsSite site)
        {
            lock (clients)
            {
                return clients.FirstOrDefault(o => o.SnsSite == site && string.Equals(o.LoginEmail, account, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static void DeleteFolder(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("WebAccessManager.DeleteFolder({0}): {1}", folder, ex.Message);
            }
        }

        private static string GetAccountId(WebAccessBase client)
        {
            DropboxHelper dropbox = client as DropboxHelper;
            OneDriveHelper oneDrive = client as OneDriveHelper;
            return dropbox != null ? dropbox.GUID : oneDrive != null ? oneDrive.GUID : string.Empty;
        }
    }
}
