using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// A site or cloud drive as the dashboard shows it: which site it is, and whether the user can
    /// share to it and save from it; the user's login to it, its albums, and how its share and
    /// save are going.
    /// </summary>
    public class BaseService : SNSFileStructuresComponent, INotifyPropertyChanged
    {
        private readonly UploadProcessInfo uploadProcessInfo = new UploadProcessInfo();
        private readonly DownloadProcessInfo downloadProcessInfo = new DownloadProcessInfo();
        private readonly ObservableCollection<Album> albums = new ObservableCollection<Album>();
        private bool isLogin;
        private string loginname;
        private bool isInRefreshAlbumList;

        /// <summary>
        /// A service beneath parent.
        /// </summary>
        public BaseService(SNSFileStructuresComponent parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// A service beneath parent, with the data of its node in the tree.
        /// </summary>
        public BaseService(SNSFileStructuresComponent parent, long handle, string name, string tag, string description, string entryID, int rank)
            : this(parent)
        {
            Handle = handle;
            Name = name;
            Tag = tag;
            Description = description;
            EntryID = entryID;
            Rank = rank;
        }

        /// <summary>
        /// The node that the service hangs beneath.
        /// </summary>
        public SNSFileStructuresComponent Parent { get; private set; }

        /// <summary>
        /// The node's handle.
        /// </summary>
        public long Handle { get; private set; }

        /// <summary>
        /// The node's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The node's tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// The node's description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The node's entry id.
        /// </summary>
        public string EntryID { get; private set; }

        /// <summary>
        /// The node's place among its siblings.
        /// </summary>
        public int Rank { get; private set; }

        /// <summary>
        /// The site or cloud drive.
        /// </summary>
        public SnsSite SnsSite { get; set; }

        /// <summary>
        /// Whether the user can share to it.
        /// </summary>
        public bool IsUploadSupported { get; set; }

        /// <summary>
        /// Whether the user can save from it.
        /// </summary>
        public bool IsDownloadSupported { get; set; }

        /// <summary>
        /// Turns the service on or off as the feature settings say: sharing and saving both follow
        /// isEnabled.
        /// </summary>
        public virtual void SetServiceIsEnabled(bool isEnabled)
        {
            IsUploadSupported = isEnabled;
            IsDownloadSupported = isEnabled;
        }

        /// <summary>
        /// Raised after a property's value changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// How the share to the service is going.
        /// </summary>
        public UploadProcessInfo UploadProcessInfo
        {
            get { return uploadProcessInfo; }
        }

        /// <summary>
        /// How the save from the service is going.
        /// </summary>
        public DownloadProcessInfo DownloadProcessInfo
        {
            get { return downloadProcessInfo; }
        }

        /// <summary>
        /// Whether the user is logged in to the service.
        /// </summary>
        public bool IsLogin
        {
            get { return isLogin; }
            set { isLogin = value; OnPropertyChanged("IsLogin"); }
        }

        /// <summary>
        /// The logged-in user's name, or the service's state while there is none.
        /// </summary>
        public string Loginname
        {
            get { return loginname; }
            set { loginname = value; OnPropertyChanged("Loginname"); }
        }

        /// <summary>
        /// Whether the site answered the last check.
        /// </summary>
        public bool IsAccessable { get; set; }

        /// <summary>
        /// The MIME types that the site takes.
        /// </summary>
        public IList<string> SupportedMimeType { get; set; } = new List<string>();

        /// <summary>
        /// The user's albums on the site.
        /// </summary>
        public ObservableCollection<Album> Albums
        {
            get { return albums; }
        }

        /// <summary>
        /// Whether the album list has been asked for and has not come back yet.
        /// </summary>
        public bool IsInRefreshAlbumList
        {
            get { return isInRefreshAlbumList; }
            set { isInRefreshAlbumList = value; OnPropertyChanged("IsInRefreshAlbumList"); }
        }

        /// <summary>
        /// Whether new files are saved from the site without being asked.
        /// </summary>
        public bool IsAutoDownload { get; set; }

        /// <summary>
        /// Whether the user is logged out once the running share and save end (the service was
        /// switched off while they ran).
        /// </summary>
        public bool IsWaitForLogout { get; set; }

        /// <summary>
        /// Forgets the login: no user, no albums.
        /// </summary>
        public void Reset()
        {
            IsLogin = false;
            Loginname = string.Empty;
            IsWaitForLogout = false;
            Albums.Clear();
        }

        /// <summary>
        /// Takes the login state of service, another model of the same site.
        /// </summary>
        public void Update(BaseService service)
        {
            IsLogin = service.IsLogin;
            Loginname = service.Loginname;
            IsAccessable = service.IsAccessable;
            IsAutoDownload = service.IsAutoDownload;
        }

        /// <summary>
        /// Tells bindings that the named property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
