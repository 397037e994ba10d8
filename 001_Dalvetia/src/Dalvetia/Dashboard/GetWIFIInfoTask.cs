namespace Dalvetia.Dashboard
{
    /// <summary>
    /// Reads the Wi-Fi information that the cloud account holds (the Wi-Fi backup service posts
    /// it), as GetDASInfoTask reads the DAS's.
    /// </summary>
    public class GetWIFIInfoTask : WorkTask
    {
        public GetWIFIInfoTask()
            : base("DalvetiaGetWIFIInfo")
        {
        }

        /// <summary>
        /// The timeout in seconds is read from settings. The base PerformTask runs only after
        /// GetWIFIInfo returns.
        /// </summary>
        protected override void PerformTask(object param)
        {
            int sec = 60;
            int.TryParse(Dalvetia.Dashboard.Properties.Settings.Default.MobileHttpTimeout, out sec);
            DalvetiaSession session = new DalvetiaSession(sec);
            session.GetWIFIInfo();
            base.PerformTask(param);
        }
    }
}
