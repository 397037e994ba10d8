/*
 * A plain data holder that pairs a site and login type with a user name, a password and an
 * ErrorInfo. Every property is auto-implemented and freely settable, and nothing is validated.
 */
using Dalvetia.Dashboard.Contract.DataItem;


namespace BackItUp.Sns
{
    public class LoginInfo
    {
        public LoginInfo()
        {
        }

        public SnsSite Site
        {
            get;
            set;
        }

        public LoginType LoginType
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public ErrorInfo ErrorInfo
        {
            get;
            set;
        }
    }
}
