/*
 * Holds NAS account credentials for XML serialization, which writes the encrypted password only;
 * ToString masks the password.
 */
namespace Dalvetia.Dashboard
{
    public class NasUserAccount
    {
        public string UserName;
        [System.Xml.Serialization.XmlIgnore()]
        public string Password;

        public string EncryptPassword;

        public string NasID;

        public override string ToString()
        {
            return string.Format("NASID:{0}     UserName:{1}    Password:{2}", NasID, UserName, "******");
        }
    }
}
