using BackItUp.WebAccess;
using Utilities.Log;
using System.Runtime.Serialization.Json;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Models;

namespace Dalvetia.Dashboard
{
    public class LoadWebAccessTokenTask : WorkTask
    {
        public LoadWebAccessTokenTask()
            : base("LoadWebAccessTokenTask")
        {
        }
        /// <summary>
        /// Loads the cloud drive accounts kept from an earlier run, which join the devices,
        /// before handing back to the base task handling.
        /// </summary>
        protected override void PerformTask(object param)
        {
            WebAccessManager.Instance.Init(); 
            DeviceManager.AddClouds();
            base.PerformTask(param);
        }
    }
}
