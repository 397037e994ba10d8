namespace NBWcfRestLib
{
    //  Using for information exchange between BackItUp+ and Tool.
    public struct ServiceConnectionInfo
    {
        public string ServiceName;
        public int port;
        public string serverName;
        public string[] IPs;
    }
}
