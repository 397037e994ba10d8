/*
 * Adds a First extension to ManagementObjectSearcher that runs the query and returns its first
 * result, or null when the query yields nothing.
 */
using System.Management;  

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    public static class WmiExtensions
    {
        public static ManagementObject First(this ManagementObjectSearcher searcher)
        {
            ManagementObject ret = null;
            foreach (var v in searcher.Get())
            {
                ret = (ManagementObject)v;
                break;
            }
            return ret;
        }
    }
}
