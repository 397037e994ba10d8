/*
 * Keeps an observable list of the partitions on lettered drives, keyed by volume serial number,
 * and answers lookups by path root or by serial number. The constructor subscribes to
 * MainWindow.DeviceChanged and fills the list at once, and each later notification runs the same
 * OnDeviceChanged pass. That pass rescans letters A to Z through GetAllPartitions, compares the
 * result with the held list by serial number, and raises VolumeChanged with Remove, Add or Update
 * for each difference. Dispose, or the finalizer, unsubscribes from the device notification.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BackItUp.Common;
using System.Windows.Forms;
using Utilities;

namespace Dalvetia.Dashboard.Devices
{
    [Obsolete("This class/interface not totally implemented yet, please don't use it before completed.")]
    public class VolumeService:IVolumeService, IDisposable
    {
        /// <summary>
        /// Exposes the held list only as an IEnumerable, so callers can read it but not change it
        /// through this property.
        /// </summary>
        public IEnumerable<IPartitionData> PartitionList
        {
            get { return _partitionList; }
        }
        /// <summary>
        /// This list must be set value at constructor.
        /// </summary>
        private readonly ObservableCollection<IPartitionData> _partitionList;
        #region Interface Methonds

        /// <summary>
        /// Matches on drive root only, so "C:\\data\\x.txt" finds the partition whose RootPath is
        /// "C:\\". Returns null for a null or empty path or when nothing matches, and the first
        /// match in list order otherwise.
        /// </summary>
        public IPartitionData Query(string path)
        {
            if (PartitionList == null)
            {
                /// Must before use volume service, set the IPartitionData list by this property.
                throw new ArgumentNullException("Should not be null, this list must be set value at constructor.");
            }

            if (string.IsNullOrEmpty(path))
                return null;
            IEnumerable<IPartitionData> result = this.PartitionList.Where(Item => Path.GetPathRoot(Item.RootPath) == Path.GetPathRoot(path));
            // Where is deferred, so Count() and First() each run the filter over the list again.
            if (result == null || result.Count() <= 0)
                return null;
            return result.First();
        }
        /// <summary>
        /// Returns 0 when no partition covers the path, so callers must treat 0 as "not found".
        /// </summary>
        public long QuerySerialNumber(string path)
        {
            IPartitionData result = this.Query(path);
            if (result != null)
                return result.VolumeSerialNumber;
            else
                return 0;
        }

        public IPartitionData Query(long volumeSerialNumber)
        {
            if (PartitionList == null)
            {
                /// Must before use volume service, set the IPartitionData list by this property.
                throw new ArgumentNullException("Should not be null, this list must be set value at constructor.");
            }

            // Serial 0 stands for "no volume" here, so the search is skipped. A held partition
            // whose serial is 0 cannot be found by this overload.
            if (volumeSerialNumber == 0)
                return null;
            var result = this.PartitionList.Where(Item => Item.VolumeSerialNumber == volumeSerialNumber);
            if (result == null || result.Count() <= 0)
                return null;
            return result.First();
        }
        public string QueryRootPath(long volumeSerialNumber)
        {
            IPartitionData result = this.Query(volumeSerialNumber);
            if (result != null)
                return result.RootPath;
            else
                return null;
        }
        #region event VolumeChanged
        private VolumeChangedEventHandler _volumeChanged;
        public event VolumeChangedEventHandler VolumeChanged
        {
            // Lock-free subscribe: the new delegate is built from a snapshot, and CompareExchange
            // stores it only if the field still holds that snapshot. If another thread changed the
            // field meanwhile, the loop retries with the value it found.
            add
            {
                VolumeChangedEventHandler volumeChangedEventHandler = this._volumeChanged;
                VolumeChangedEventHandler volumeChangedEventHandler2;
                do
                {
                    volumeChangedEventHandler2 = volumeChangedEventHandler;
                    VolumeChangedEventHandler value2 = (VolumeChangedEventHandler)Delegate.Combine(volumeChangedEventHandler2, value);
                    volumeChangedEventHandler = System.Threading.Interlocked.CompareExchange<VolumeChangedEventHandler>(ref this._volumeChanged, value2, volumeChangedEventHandler2);
                }
                while (volumeChangedEventHandler != volumeChangedEventHandler2);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove so concurrent unsubscribes
            // are not lost.
            remove
            {
                VolumeChangedEventHandler volumeChangedEventHandler = this._volumeChanged;
                VolumeChangedEventHandler volumeChangedEventHandler2;
                do
                {
                    volumeChangedEventHandler2 = volumeChangedEventHandler;
                    VolumeChangedEventHandler value2 = (VolumeChangedEventHandler)Delegate.Remove(volumeChangedEventHandler2, value);
                    volumeChangedEventHandler = System.Threading.Interlocked.CompareExchange<VolumeChangedEventHandler>(ref this._volumeChanged, value2, volumeChangedEventHandler2);
                }
                while (volumeChangedEventHandler != volumeChangedEventHandler2);
            }
        }
        #endregion event VolumeChanged
        #endregion
        #region constructor and destructor
        /// <summary>
        /// The list must exist before OnDeviceChanged runs, because that method reads and fills it.
        /// No handler can be attached yet, so the initial fill raises no VolumeChanged events.
        /// </summary>
        public VolumeService()
        {
            MainWindow.DeviceChanged += OnDeviceChanged;
            _partitionList = new ObservableCollection<IPartitionData>();
            //init list
            OnDeviceChanged();
        }
        /// <summary> 
        /// Destructor 
        /// </summary> 

        ~VolumeService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both the Dispose and finalizer paths only detach the device notification; isDisposing is
        /// not examined.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            MainWindow.DeviceChanged -= OnDeviceChanged;
        }
        /// <summary> 
        /// Dispose()调用Dispose（true） 
        /// </summary> 
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running the same unsubscribe a second time after an
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }


        #endregion constructor and destructor
        #region private methonds
        /// <summary>
        /// 1. Raise volume changed event.
        /// 2. Update partition data.
        /// </summary>
        private void OnDeviceChanged()
        {
            string[] drivelist = Directory.GetLogicalDrives();

            Collection<PartitionData> allPartitionList = this.GetAllPartitions();
            #region remove all invalid devices
            // When the scan finds no partitions, every held entry is reported as removed before
            // the list is emptied.
            if (allPartitionList == null || allPartitionList.Count <= 0)
            {
                //raise event
                foreach (IPartitionData item in this._partitionList)
                {
                    RaiseVolumeChangedEvent(item.VolumeSerialNumber, VolumeChangedEventArgs.ChangedAction.Remove, item.RootPath, null);
                }
                _partitionList.Clear();
                return;
            }
            #endregion remove all invalid devices

            #region compare old and new
            int index = 0;

            #region remove not exist volume
            // index advances only when an entry is kept, because RemoveAt shifts the next entry
            // into the current slot. With [A,B,C] and B gone, B is removed at index 1, then C, now
            // at 1, is checked next.
            while (index < _partitionList.Count)
            {
                // The lambda reads index, but Count() runs it at once, before index changes.
                IEnumerable<IPartitionData> oldItemresult = allPartitionList.Where(Item => Item.VolumeSerialNumber == this._partitionList[index].VolumeSerialNumber);
                //remove exist data volume
                if (oldItemresult == null || oldItemresult.Count() <= 0)
                {
                    //remove
                    VolumeChangedEventArgs c = new VolumeChangedEventArgs(_partitionList[index].VolumeSerialNumber, VolumeChangedEventArgs.ChangedAction.Remove, _partitionList[index].RootPath, null);
                    // The event args are built before RemoveAt because they read the entry at
                    // index, which is gone afterwards.
                    _partitionList.RemoveAt(index);
                    //raise event
                    RaiseVolumeChangedEvent(c);
                }
                else
                {
                    index++;
                }
            }
            #endregion remove not exist volume

            #region refresh _PartitionList
            foreach (PartitionData item in allPartitionList)
            {
                // Runs after the removal pass, so a match means the volume was already held and is
                // still present.
                IPartitionData oldPartitionData = Query(item.VolumeSerialNumber);
                if (oldPartitionData == null)
                {
                    //add to _partitionlist
                    _partitionList.Add(item);

                    //raise event
                    RaiseVolumeChangedEvent(item.VolumeSerialNumber, VolumeChangedEventArgs.ChangedAction.Add, item.RootPath, null);
                }
                else
                {
                    //update path
                    _partitionList[_partitionList.IndexOf(oldPartitionData)] = item;
                    //raise event
                    RaiseVolumeChangedEvent(item.VolumeSerialNumber, VolumeChangedEventArgs.ChangedAction.Update, item.RootPath, oldPartitionData);
                }
            }
            #endregion refresh _PartitionList

            #endregion compare old and new

        }
        private Collection<PartitionData> GetAllPartitions()
        {
            string rootPath;
            Collection<PartitionData> allPartitionList = new Collection<PartitionData>();
            // Tries each letter as a root such as "D:\\", whether or not Windows lists it as a
            // logical drive.
            for (char ch = 'A'; ch <= 'Z'; ch++)
            {
                //get root path
                rootPath = new string(ch, 1);
                rootPath += ":\\";

                PartitionData partitionData = null;

            #region get serialnumber and other properties
                //if GetDriveType works abnormally ,don't use DriveInfo generate partitiondata;
                if (!Directory.Exists(rootPath))
                {           
                    // For a root that is not reachable as a directory, only the serial number is
                    // queried. A bare entry with just RootPath and serial is kept when the serial
                    // is nonzero.
                    long serialNumber = UtilityFunctions.GetVolumeSerialNumber(rootPath);
                    if (serialNumber != 0)
                    {
                        partitionData = new PartitionData(null) { RootPath = rootPath, VolumeSerialNumber = serialNumber };
                        allPartitionList.Add(partitionData);
                    }
                    continue;
                }

                DriveInfo driveInfo = null;
                // Any exception from the DriveInfo constructor leaves driveInfo null, and the
                // letter is skipped.
                try
                {
                    driveInfo = new DriveInfo(rootPath);
                }
                catch (Exception)
                {
                }
                if (driveInfo != null)
                {
                    // UsedSpace is TotalSize minus AvailableFreeSpace, floored at 0. For example,
                    // 500 GB total with 120 GB free gives 380 GB. The serial is read through the
                    // same utility as the unreachable-root path.
                    partitionData = new PartitionData(null) { RootPath = driveInfo.Name, VolumeLabel = driveInfo.VolumeLabel, TotalSize = (driveInfo.TotalSize), UsedSpace = (driveInfo.TotalSize > driveInfo.AvailableFreeSpace) ? (driveInfo.TotalSize - driveInfo.AvailableFreeSpace) : 0, FileSystem = driveInfo.DriveFormat, VolumeSerialNumber = UtilityFunctions.GetVolumeSerialNumber(driveInfo.Name) };
                    allPartitionList.Add(partitionData);
                }
            #endregion get serialnumber and other properties
            }
            return allPartitionList;
        }

        private void RaiseVolumeChangedEvent(long serialNumber, VolumeChangedEventArgs.ChangedAction action, string rootPath = null, IPartitionData oldPartitionData = null)
        {
            // Returns early so no event args are allocated when nobody is subscribed.
            if (_volumeChanged == null)
            {
                return;
            }
            else
            {
                RaiseVolumeChangedEvent(new VolumeChangedEventArgs(serialNumber, action, rootPath, oldPartitionData));
            }
        }
        private void RaiseVolumeChangedEvent(VolumeChangedEventArgs e)
        {
            if (this._volumeChanged != null)
            {
                // Handlers run synchronously on the thread that raised the device change, with
                // this service as sender.
                this._volumeChanged(this, e);
            }
        }
        #endregion
    }
}
