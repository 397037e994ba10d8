using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// A cloud storage account as the device lists and backup targets show it: its address, its
    /// password while signed in, and whether it is signed in.
    /// </summary>
    public class CloudUserInfo : ModelBase
    {
        private string emailAddress;
        private string passwords;
        private bool isLogin;
        private string userName;
        private long capacity;
        private string strCapacity;

        /// <summary>The account's e-mail address.</summary>
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; OnPropertyChanged("EmailAddress"); }
        }

        /// <summary>The account's password; cleared at sign-out.</summary>
        public string Passwords
        {
            get { return passwords; }
            set { passwords = value; OnPropertyChanged("Passwords"); }
        }

        /// <summary>Whether the account is signed in.</summary>
        public bool IsLogin
        {
            get { return isLogin; }
            set { isLogin = value; OnPropertyChanged("IsLogin"); }
        }

        /// <summary>The account's user name.</summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; OnPropertyChanged("UserName"); }
        }

        /// <summary>The account's space in bytes.</summary>
        public long Capacity
        {
            get { return capacity; }
            set { capacity = value; OnPropertyChanged("Capacity"); }
        }

        /// <summary>The used and total space as the device settings show them.</summary>
        public string StrCapacity
        {
            get { return strCapacity; }
            set { strCapacity = value; OnPropertyChanged("StrCapacity"); }
        }
    }
}
