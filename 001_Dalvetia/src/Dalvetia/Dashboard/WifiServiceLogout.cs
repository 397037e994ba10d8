namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Tells the Wi-Fi backup service, ahead of the cloud sign-out, that nobody is signed in.
    /// </summary>
    public class WifiServiceLogout : WorkTask
    {
        public WifiServiceLogout()
            : base("WifiServiceLogout")
        {
        }

        protected override void PerformTask(object param)
        {
            MobileWifiService.Instance.ClearDalvetiaToken();
            base.PerformTask(param);
        }
    }
}
