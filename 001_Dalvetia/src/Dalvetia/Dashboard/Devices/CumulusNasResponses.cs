using System.Collections.Generic;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// The NAS's answer to its user list request (user.User.list), as NasInfoHelper reads it:
    /// {"user_list": {"__elements__": [{"__properties__": {"login": "..."}}]}}.
    /// </summary>
    public class CumulusNasUserInfoResponse
    {
        /// <summary>The listed users.</summary>
        public CumulusNasUserList user_list { get; set; }
    }

    /// <summary>
    /// The NAS's list of users.
    /// </summary>
    public class CumulusNasUserList
    {
        /// <summary>One entry a user.</summary>
        public List<CumulusNasUser> __elements__ { get; set; }
    }

    /// <summary>
    /// One user of the NAS.
    /// </summary>
    public class CumulusNasUser
    {
        /// <summary>The user's properties.</summary>
        public CumulusNasUserProperties __properties__ { get; set; }
    }

    /// <summary>
    /// The properties of a NAS user that the dashboard reads.
    /// </summary>
    public class CumulusNasUserProperties
    {
        /// <summary>The user's login name.</summary>
        public string login { get; set; }
    }

    /// <summary>
    /// The NAS's answer to its information request (system.System.get_infos):
    /// {"infos": {"__properties__": {"version": "..."}}}.
    /// </summary>
    public class CumulusNasInfoResponse
    {
        /// <summary>The NAS's information.</summary>
        public CumulusNasInfos infos { get; set; }
    }

    /// <summary>
    /// The NAS's information.
    /// </summary>
    public class CumulusNasInfos
    {
        /// <summary>The information's properties.</summary>
        public CumulusNasInfoProperties __properties__ { get; set; }
    }

    /// <summary>
    /// The NAS information that the dashboard reads.
    /// </summary>
    public class CumulusNasInfoProperties
    {
        /// <summary>The firmware version.</summary>
        public string version { get; set; }
    }

    /// <summary>
    /// The NAS's answer to a login: {"token": "..."}.
    /// </summary>
    public class CumulusToken
    {
        /// <summary>The token that the NAS's management page takes.</summary>
        public string token { get; set; }
    }
}
