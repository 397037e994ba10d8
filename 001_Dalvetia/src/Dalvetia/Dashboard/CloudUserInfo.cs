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
    }
}
