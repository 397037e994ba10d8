using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The account of a cloud storage (the dashboard's own cloud, Dropbox, OneDrive, Google
    /// Drive) that the device list and the device settings show: who is signed in, and the
    /// account's space.
    /// </summary>
    public class CloudUserInfo : ModelBase
    {
        private bool _isLogin;
        private string _emailAddress;
        private string _userName;
        private string _passwords;
        private long _capacity;
        private string _strCapacity;

        /// <summary>Whether the account is signed in.</summary>
        public bool IsLogin
        {
            get { return _isLogin; }
            set { _isLogin = value; OnPropertyChanged("IsLogin"); }
        }

        /// <summary>The account's e-mail address.</summary>
        public string EmailAddress
        {
            get { return _emailAddress; }
            set { _emailAddress = value; OnPropertyChanged("EmailAddress"); }
        }

        /// <summary>The account's user name.</summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }

        /// <summary>The account's password while signed in; null once signed out.</summary>
        public string Passwords
        {
            get { return _passwords; }
            set { _passwords = value; OnPropertyChanged("Passwords"); }
        }

        /// <summary>The account's space in bytes.</summary>
        public long Capacity
        {
            get { return _capacity; }
            set { _capacity = value; OnPropertyChanged("Capacity"); }
        }

        /// <summary>The used and total space as the dashboard shows them.</summary>
        public string StrCapacity
        {
            get { return _strCapacity; }
            set { _strCapacity = value; OnPropertyChanged("StrCapacity"); }
        }
    }
}
