/*
 * A work task that initializes the WebAccessManager singleton and then completes through the base
 * PerformTask.
 */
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
        protected override void PerformTask(object param)
        {
            WebAccessManager.Instance.Init(); 
            base.PerformTask(param);
        }
    }
}
