/*
 * Keeps an observable list of IDasSummary objects for the devices held by IDasCache and keeps it
 * current from the cache's add and remove events. The list is built on first request or on a
 * forced refresh, either synchronously or on a BackgroundWorker, and rebuilds from both paths take
 * _dasSummaryListLocker. Async requests are also chained through _driveInitEvent, which is reset
 * when a worker starts and set after GetDasListCompleted has been raised. Removal events also drop
 * the device's entry from the static DeviceConnectedTimeDict, keyed by the trimmed serial number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using Dalvetia.Dashboard.DevMngService.DasManagementService;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.DependencyInjection;
using Container = Dalvetia.Dashboard.DependencyInjection.Container;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.Utils;
using System.IO;

namespace Dalvetia.Dashboard.DevMngService
{
    public class DeviceManagementService : IDeviceManagementService
    {
        private IDasCache _dasCache;
        private IDasSummaryFactory _dasSummaryFactory;

        /// <summary>
        /// The latest Das list.
        /// </summary>
        private ObservableCollection<IDasSummary> _dasSummaryList = null;

        /// <summary>
        /// Device Connected Time Dict is used to save the connect time of the devices, keyed by serial number.
        /// An entry is removed when its das is removed.
        /// </summary>
        public static Dictionary<string, DateTime> DeviceConnectedTimeDict;

        /// <summary>
        /// _drivesInitLocker is an internal object to make GetDasSummaryListAsync method thread safe.
        /// </summary>
        private object _drivesInitLocker = new object();
        /// <summary>
        /// Serializes rebuilds of the summary list between the background worker and the synchronous call.
        /// </summary>
        private readonly object _dasSummaryListLocker = new object();
        /// <summary>
        /// Locking _driveInitEvent to check if init device is completed.
        /// </summary>
        private ManualResetEvent _driveInitEvent = new ManualResetEvent(true);

        private long lastCollectTime = 0;

        private bool bServiceFirstStart = true;

        /// <summary>
        /// Subscribes to the cache's events before any list exists; events that arrive before the
        /// first build are handled by the null checks in the two handlers.
        /// </summary>
        internal DeviceManagementService(IDasCache dasCache, IDasSummaryFactory dasSummaryFactory)
        {
            _dasCache = dasCache;
            _dasSummaryFactory = dasSummaryFactory;
            _dasCache.DalvetiaDasAdded += DasCache_DalvetiaDasAdded;
            _dasCache.DalvetiaDasRemoved += DasCache_DalvetiaDasRemoved;
            // The dictionary is static, so constructing another instance replaces it for every
            // instance.
            DeviceConnectedTimeDict = new Dictionary<string, DateTime>();
        }

        public DeviceManagementService()
            : this(Container.Instance.Resolve<IDasCache>(),
               Container.Instance.Resolve<IDasSummaryFactory>())
        {
        }

        public event EventHandler GetDasListCompleted;

        public void GetDasSummaryListAsync(bool forceRefresh)
        {
            lock (_drivesInitLocker)
            {
                // The event starts signalled, so the first call passes at once. Later calls wait
                // up to three seconds for the previous worker's completion; the return value is
                // ignored, so after a timeout a second worker starts anyway and only the inner
                // lock keeps the rebuilds apart.
                _driveInitEvent.WaitOne(3000, false);
                _driveInitEvent.Reset();
                var backgroundWorker = new BackgroundWorker();
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
                backgroundWorker.DoWork +=
                    (s, e) =>
                    {
                        // With no refresh needed the worker does nothing, yet RunWorkerCompleted
                        // still raises GetDasListCompleted and sets the event.
                        if (forceRefresh || _dasSummaryList == null)
                        {
                            lock (_dasSummaryListLocker)
                            {
                                InitDasSummaryList();
                            }
                        }
                    };

                backgroundWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Synchronous variant; it does not take the event, but its rebuild is serialized with the
        /// background refresh.
        /// </summary>
        public ObservableCollection<IDasSummary> GetDasSummaryList(bool forceRefresh)
        {
            // The null check runs outside the lock, so two concurrent first callers may each
            // rebuild, one after the other.
            if (forceRefresh || _dasSummaryList == null)
            {
                lock (_dasSummaryListLocker)
                {
                    InitDasSummaryList();
                }
            }
            return _dasSummaryList;
        }


        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (GetDasListCompleted != null)
            {
                GetDasListCompleted(this, EventArgs.Empty);
            }
            // Set runs only after every GetDasListCompleted handler has returned, so the next
            // async request waits on those handlers too.
            _driveInitEvent.Set();
        }

        /// <summary>
        /// <para>Current Das List.</para>
        /// </summary>
        public ObservableCollection<IDasSummary> DasSummaryList
        {
            get
            {
                return _dasSummaryList;
            }

            set
            {
                _dasSummaryList = value;
            }
        }

        private void InitDasSummaryList()
        {
            if (_dasSummaryList == null)
            {
                _dasSummaryList = new BindableCollection<IDasSummary>();
            }
            else
            {
                // The existing collection is cleared and refilled rather than replaced, so anyone
                // bound to it keeps the same instance and sees a Clear followed by one Add per
                // device.
                _dasSummaryList.Clear();
                
            }

            var dalvetiaDasList = _dasCache.GetAllDas(true);
            foreach (var das in dalvetiaDasList)
            {
                _dasSummaryList.Add(_dasSummaryFactory.CreateDasSummary(das));
                
            }
        }

        /// <summary>
        /// Example: "E: F:" splits on colons and spaces into "E" and "F"; each becomes a DriveInfo
        /// whose TotalSize minus TotalFreeSpace is added. A drive that throws, such as one not
        /// ready, adds nothing, and empty or "UNKNOWN" input returns 0.
        /// </summary>
        private long GetTotalUsedSpace(string driveLetter)
        {
            long totalUsedSpace = 0;
            if (!string.IsNullOrEmpty(driveLetter) && driveLetter != "UNKNOWN")
            {
                var delimiter = new char[] {':', ' '};
                var driveLetters = driveLetter.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (var letter in driveLetters)
                {
                    if(letter==" ")
                        continue;

                    try
                    {
                        var info = new DriveInfo(letter);
                        totalUsedSpace += (info.TotalSize - info.TotalFreeSpace);
                    }
                    catch
                    {
                    }  
                }
            }
            return totalUsedSpace;
        }

        private void DasCache_DalvetiaDasAdded(object sender, DasCacheChangedEventArgs e)
        {
            LogHelper.WriteLine("DasCache_DalvetiaDasAdded begins");
            var dasSummary = _dasSummaryFactory.CreateDasSummary(e.DasDevice);
            // Before the first build the new summary is discarded; the first build then fills the
            // list from _dasCache.GetAllDas instead.
            if (_dasSummaryList != null)
            {
                _dasSummaryList.Add(dasSummary);
                LogHelper.WriteLine("DasCache_DalvetiaDasAdded-CollectDeviceUserData begins");
                LogHelper.WriteLine("DasCache_DalvetiaDasAdded-CollectDeviceUserData ends");
            }
            LogHelper.WriteLine("CollectDeviceUserData ends");
        }

        private void DasCache_DalvetiaDasRemoved(object sender, DasCacheChangedEventArgs e)
        {
            try
            {
                LogHelper.WriteLine("DasCache_DalvetiaDasRemoved begins");
                if (_dasSummaryList != null)
                {
                    // IDs the list does not hold, such as drives that never yielded device info,
                    // end here with no change.
                    var dasSummary = _dasSummaryList.FirstOrDefault(d => d.DeviceID == e.DeviceId);
                    if (dasSummary != null)
                    {
                        LogHelper.WriteLine("DasCache_DalvetiaDasRemoved-CollectDeviceUserData begins");
                        LogHelper.WriteLine("[CollectDeviceUserData] DasCache_DalvetiaDasRemoved-CollectDeviceUserData ends");
                        //Remove the das connect time if it has been removed from device enumeration
                        if (DeviceConnectedTimeDict.ContainsKey(dasSummary.SerialNumber))
                        {
                            DeviceConnectedTimeDict.Remove(dasSummary.SerialNumber);
                        }
                        LogHelper.WriteLine("DasCache_DalvetiaDasRemoved remove from list begins");
                        _dasSummaryList.Remove(summary => summary.DeviceID == e.DeviceId);
                        LogHelper.WriteLine("DasCache_DalvetiaDasRemoved remove from list ends");
                    }

                }
                LogHelper.WriteLine("DasCache_DalvetiaDasRemoved ends");
            }
            catch (Exception ex)
            {
                // to avoid crash.
                LogHelper.WriteLine("DasCache_DalvetiaDasRemoved Crash :" + (ex.InnerException != null ? ex.InnerException.Message : ex.Message));
            }
        }
    }
}
