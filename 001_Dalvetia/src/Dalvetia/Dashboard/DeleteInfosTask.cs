/*
 * Deletes remote info entries through a DalvetiaSession built with the timeout from the
 * MobileHttpTimeout setting. The entries come either as one ConfigsInfo batch held in m_param or,
 * failing that, item by item from a list given to the constructor. Each request is stamped with
 * the current user token first. A returned error code other than "0" goes to NetworkErrorOperation
 * together with this task, and only the success path calls base.PerformTask.
 */
using Dalvetia.Dashboard.Models;
using Dalvetia.Dashboard.NordeRix;
using System.Collections.Generic;
using ConfigInfo = Dalvetia.Dashboard.NordeRix.ConfigInfo;
using ConfigsInfo = Dalvetia.Dashboard.NordeRix.ConfigsInfo;
using ItemInfo = Dalvetia.Dashboard.NordeRix.ItemInfo;

namespace Dalvetia.Dashboard
{
    public class DeleteInfosTask : WorkTask
    {
        /// <summary>
        /// Entries for the item-by-item path, used only when m_param is not a ConfigsInfo.
        /// </summary>
        private List<ConfigInfo> configs;

        private int m_count;

        public DeleteInfosTask(object param)
            : base(param, "DalvetiaDeleteInfo")
        {
        }

        /// <summary>
        /// Passes null as the base parameter, so PerformTask is left with the list path.
        /// </summary>
        public DeleteInfosTask(List<ConfigInfo> objs, int count)
            : base(null, "DalvetiaDeleteInfo")
        {
            m_count = count;
            configs = objs;
        }

        protected override void PerformTask(object param)
        {
            int value = 60;
            int.TryParse(Properties.Settings.Default.MobileHttpTimeout, out value);
            DalvetiaSession dalvetiaSession = new DalvetiaSession(value);
            // The batch path wins over the list, so a ConfigsInfo parameter means the configs list
            // is ignored even when it was set.
            if (m_param != null && m_param is ConfigsInfo)
            {
                ConfigsInfo configsInfo = (ConfigsInfo)m_param;
                configsInfo.token = LocalDataManager.Instance.LocalUserData.token;
                ItemInfo itemInfo = null;
                itemInfo = dalvetiaSession.DeleteInfo(configsInfo);
                // A null reply counts as success here, so base.PerformTask still runs.
                if (itemInfo != null && !(itemInfo.error == "0"))
                {
                    NetworkErrorOperation.DealWithNetworkError(itemInfo.error, this);
                }
                else
                {
                    base.PerformTask(param);
                }
            }
            else if (configs != null)
            {
                // Each item gets the current token and is deleted in turn; the first error code
                // other than "0" goes to the network error handler, otherwise base.PerformTask runs once.
                foreach (ConfigInfo config in configs)
                {
                    ConfigInfo type = config;
                    type.token = LocalDataManager.Instance.LocalUserData.token;
                    ItemInfo itemInfo = dalvetiaSession.DeleteInfo(type);
                    if (itemInfo != null && !(itemInfo.error == "0"))
                    {
                        NetworkErrorOperation.DealWithNetworkError(itemInfo.error, this);
                        return;
                    }
                }
                base.PerformTask(param);
            }
        }
    }
}
