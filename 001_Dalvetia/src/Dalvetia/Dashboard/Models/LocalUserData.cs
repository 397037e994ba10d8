namespace Dalvetia.Dashboard.Models
{
    /// <summary>
    /// The signed-in cloud account that LocalDataManager keeps in LocalUserData.xml; an empty token
    /// means that nobody is signed in.
    /// </summary>
    public class LocalUserData
    {
        /// <summary>The account's user name.</summary>
        public string username { get; set; }

        /// <summary>The session token that the cloud service handed out at sign-in.</summary>
        public string token { get; set; }

        /// <summary>The account's e-mail address.</summary>
        public string email { get; set; }
    }
}
