/*
 * Keeps a device list built by the factory from the part and device info pairs that the filtered
 * aggregator reports, and keeps it current by handling the aggregator's added and removed events.
 * GetAllDas builds the list on its first call and rebuilds it when asked to refresh. Until that
 * first call the list is null, so both event handlers ignore changes. The handlers change the list
 * under cacheLocker, then raise the cache's own events with DasCacheChangedEventArgs after the
 * lock is released.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DependencyInjection;
    using DevMngService;
    using Interfaces;

    internal class DasCache : IDasCache
    {
        IDasFactory _dasFactory;
        IFilteredAggregator _filteredAggregator;
        /// <summary>
        /// Stays null until GetAllDas first runs; while it is null the added and removed handlers
        /// do nothing.
        /// </summary>
        List<IDasDevice> _dasDeviceList;
        /// <summary>
        /// Held only by the event handlers around their list changes.
        /// </summary>
        readonly object cacheLocker = new object();

        #region Constructor(s)
        /// <summary>
        /// The handlers are attached here, so events can arrive before any list exists; the null
        /// checks in the handlers drop them.
        /// </summary>
        internal DasCache(IDasFactory dasFactory, IFilteredAggregator filteredAggregator)
        {
            this._dasFactory = dasFactory;
            this._filteredAggregator = filteredAggregator;

            this._filteredAggregator.DalvetiaDasAdded += FilteredAggregator_DalvetiaDasAdded;
            this._filteredAggregator.DalvetiaDasRemoved += FilteredAggregator_DalvetiaDasRemoved;
        }

        public DasCache() : this(
            Container.Instance.Resolve<IDasFactory>(),
            Container.Instance.Resolve<IFilteredAggregator>()
            ) { }
        #endregion

        #region DalvetiaDas...
        public event EventHandler<DasCacheChangedEventArgs> DalvetiaDasAdded;
        public event EventHandler<DasCacheChangedEventArgs> DalvetiaDasRemoved;
        #endregion

        #region IDasCache Implementation
        /// <summary>
        /// The result wraps the live list rather than a copy, so entries that the handlers add or
        /// remove later show through a collection returned earlier.
        /// </summary>
        public ReadOnlyCollection<IDasDevice> GetAllDas(bool forceRefresh)
        {
            if ((forceRefresh == true) || (this._dasDeviceList == null))
            {
                InitDasDeviceList();
            }

            if (_dasDeviceList != null)
            {
                return _dasDeviceList.AsReadOnly();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// An existing list is cleared and refilled rather than replaced, so read-only wrappers
        /// handed out before a forced refresh see the rebuilt contents.
        /// </summary>
        private void InitDasDeviceList()
        {

            if (_dasDeviceList == null)
            {
                this._dasDeviceList = new List<IDasDevice>();
            }
            else
            {
                this._dasDeviceList.Clear();
            }
            var dalvetiaDases = _filteredAggregator.GetAllExternalDasAndDalvetiaDasInfo();
            foreach (var sd in dalvetiaDases)
            {
                // Each pair yields one device, with Item1 as the DasBasicPart and Item2 as the
                // DeviceInfo.
                _dasDeviceList.Add(_dasFactory.CreateDasDevice(sd.Item1, sd.Item2));
            }
        }

        void FilteredAggregator_DalvetiaDasAdded(object sender, FilteredAggregatorEventArgs e)
        {
            LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded in");
            if (e.DalvetiaDas != null && _dasDeviceList != null)
            {
                LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded CreateDasDevice in");
                // The device is built outside the lock, so the factory call does not hold up other
                // handlers.
                var dasDevice = _dasFactory.CreateDasDevice(e.DalvetiaDas.Item1, e.DalvetiaDas.Item2);
                LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded CreateDasDevice out");

                bool contains = false;
                lock (cacheLocker)
                {
                    // List.Contains uses IDasDevice's IEquatable Equals, which compares DeviceID
                    // and SerialNo. For example, a device with DeviceID "A" and SerialNo "1" that
                    // is already cached is neither added again nor announced.
                    contains = _dasDeviceList.Contains(dasDevice);
                    if (!contains)
                    {
                        LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded don't contain,  add it");
                        _dasDeviceList.Add(dasDevice);
                    }
                    else
                    {
                        LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded  contain, don't add it");
                    }
                }
                // Subscribers are told only about devices that were actually added, and the event
                // is raised after the lock is released.
                if (!contains)
                {
                    LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded OnDalvetiaDasAdded in");
                    OnDalvetiaDasAdded(dasDevice);
                    LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded OnDalvetiaDasAdded out");
                }
            }
            LogHelper.WriteLine("FilteredAggregator_DalvetiaDasAdded out");
        }

        private void OnDalvetiaDasAdded(IDasDevice dasDevice)
        {
            if (DalvetiaDasAdded != null)
            {
                DalvetiaDasAdded(this, new DasCacheChangedEventArgs(dasDevice));
            }
        }

        void FilteredAggregator_DalvetiaDasRemoved(object sender, FilteredAggregatorEventArgs e)
        {
            LogHelper.WriteLine("FilteredAggregator_DalvetiaDasRemoved in");
            if (_dasDeviceList != null)
            {
                // Removal matches on DeviceID alone, because removal args carry no serial number.
                IDasDevice dasDevice = _dasDeviceList.Find(x => x.DeviceID == e.DeviceId);

                if (dasDevice != null)
                {
                    bool contains = false;
                    lock (cacheLocker)
                    {
                        // Remove returns false if the entry is already gone, and then no removed
                        // event is raised.
                        contains = _dasDeviceList.Remove(dasDevice);
                    }

                    if (contains)
                    {
                         OnDalvetiaDasRemoved(e.DeviceId);
                    }
                   
                }
            }
            LogHelper.WriteLine("FilteredAggregator_DalvetiaDasRemoved out");
        }

        private void OnDalvetiaDasRemoved(string deviceId)
        {
            if (DalvetiaDasRemoved != null)
            {
                DalvetiaDasRemoved(this, new DasCacheChangedEventArgs(deviceId));
            }
        }
    }
}
