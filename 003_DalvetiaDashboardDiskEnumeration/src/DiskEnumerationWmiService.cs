/*
 * Exposes the computer's disk drives to a duplex WCF client, with one service instance per
 * session. The constructor captures the client's callback channel, then starts two WMI event
 * watchers that poll every five seconds for disk drive instances being created or deleted. GetDisk
 * turns each event into a DasBasicPart, which is pushed to the client through a one-way callback.
 * GetAllExternalDas lets the client fetch the current list on demand through the same GetDisk
 * mapping. A shared lock keeps event handling and enumeration from running at the same time, and
 * Dispose stops the watchers when the session ends.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Dalvetia.Dashboard.Utils.Logger;
using System.ServiceModel;

namespace Dalvetia.Dashboard.DiskEnumerationService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class DiskEnumerationWmiService : IDiskEnumerationService, IDisposable
    {
        /// <summary>
        /// WITHIN 5 makes WMI poll for changes every five seconds, so a removal can be reported up
        /// to that long after it happens; the event's TargetInstance holds the deleted drive's last
        /// known properties.
        /// </summary>
        private const string RemovableDiskRemovedWatcherQuery = "SELECT * FROM __InstanceDeletionEvent WITHIN 5 WHERE TargetInstance ISA \"Win32_DiskDrive\"";

        private const string RemovableDiskAddedWatcherQuery = "SELECT * FROM __InstanceCreationEvent WITHIN 5 WHERE TargetInstance ISA \"Win32_DiskDrive\"";

        /// <summary>
        /// There is no WHERE clause, so every Win32_DiskDrive instance is returned, internal drives
        /// included, and only the listed properties are fetched.
        /// </summary>
        private const string RemovableDiskQuery = "SELECT DeviceID, Model, Description, Name, Caption, PNPDeviceID, InterfaceType, MediaType, Index, Size, Partitions from Win32_DiskDrive";

        /// <summary>
        /// Shared by both watcher handlers and GetAllExternalDas so that WMI reads and client
        /// callbacks happen one at a time.
        /// </summary>
        private readonly object _locker = new object();

        private readonly ILogger<DiskEnumerationWmiService> _logger;

        private readonly IDiskEnumerationServiceCallback _diskEnumerationServiceCallback;

        private ManagementEventWatcher _diskAddedWatcher;

        private ManagementEventWatcher _diskRemovedWatcher;

        /// <summary>
        /// The namespace that holds Win32_DiskDrive; both watchers are bound to it.
        /// </summary>
        private ManagementScope scope = new ManagementScope(@"root\CIMV2");

        public DiskEnumerationWmiService()
        {
            _logger = new Logger<DiskEnumerationWmiService>();
            _logger.Info(() => "DiskEnumerationWmiService Constructor");

            // OperationContext.Current only exists while WCF is handling a call, so the service
            // must be created by WCF for a session; the channel is captured before the watchers
            // start because their handlers use it.
            _diskEnumerationServiceCallback = OperationContext.Current.GetCallbackChannel<IDiskEnumerationServiceCallback>();

            DiskRemovedWatcher();
            DiskAddedWatcher();
        }

        private void DiskAddedWatcher()
        {
            WqlEventQuery eventQuery = new WqlEventQuery(RemovableDiskAddedWatcherQuery);

            _diskAddedWatcher = new ManagementEventWatcher(scope, eventQuery);

            _diskAddedWatcher.EventArrived += (sender, e) =>
                                                  {
                                                      lock (_locker)
                                                      {
                                                          // TargetInstance is the embedded drive object
                                                          // carried by the creation event; it is disposed once
                                                          // the callback has been sent, and events without it
                                                          // are ignored.
                                                          using (var moBase = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                                                          {
                                                              if (moBase != null)
                                                              {
                                                                  DasBasicPart disk = GetDisk(moBase);
                                                                  // The callback is one-way, so the handler does not
                                                                  // wait for a reply from the client before releasing
                                                                  // the lock.
                                                                  _diskEnumerationServiceCallback.RemovableDiskAddedCallback(disk);
                                                              }
                                                          }
                                                      }
                                                  };

            _diskAddedWatcher.Start();
        }

        private void DiskRemovedWatcher()
        {
            WqlEventQuery eventQuery = new WqlEventQuery(RemovableDiskRemovedWatcherQuery);

            _diskRemovedWatcher = new ManagementEventWatcher(scope, eventQuery);

            _diskRemovedWatcher.EventArrived += (sender, e) =>
                                                    {
                                                        lock (_locker)
                                                        {
                                                            using (var moBase = e.NewEvent["TargetInstance"] as ManagementBaseObject)
                                                            {
                                                                if (moBase != null)
                                                                {
                                                                    DasBasicPart disk = GetDisk(moBase);

                                                                    _diskEnumerationServiceCallback.RemovableDiskRemovedCallback(disk);
                                                                }
                                                            }
                                                        }
                                                    };

            _diskRemovedWatcher.Start();
        }

        public List<DasBasicPart> GetAllExternalDas()
        {
            List<DasBasicPart> devices = new List<DasBasicPart>();

            using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(RemovableDiskQuery))
            {
                lock (_locker)
                {
                    // The query runs while the lock is held, so a disk event arriving during
                    // enumeration has its callback sent only after the list has been built.
                    ManagementObjectCollection moDiskDrivers = moSearcher.Get();

                    foreach (ManagementObject moDiskDriver in moDiskDrivers)
                    {
                        DasBasicPart disk = GetDisk(moDiskDriver);
                        devices.Add(disk);
                    }
                }
            }

            return devices;
        }

        /// <summary>
        /// Copies one drive's properties into a new DasBasicPart; it accepts both query results and
        /// event target instances because both are ManagementBaseObject.
        /// </summary>
        private DasBasicPart GetDisk(ManagementBaseObject moDisk)
        {
            _logger.Info(() => "Begin<GetDisk(ManagementBaseObject moDisk)>");

            DasBasicPart disk = new DasBasicPart();

            // Text properties use 'as string', so a missing or non-string value becomes null
            // instead of throwing.
            disk.DeviceID = moDisk[WMIConstants.DeviceIDProperty] as string;
            disk.Model = moDisk[WMIConstants.ModelProperty] as string;
            disk.Description = moDisk[WMIConstants.DescriptionProperty] as string;
            disk.Name = moDisk[WMIConstants.NameProperty] as string;
            disk.Caption = moDisk[WMIConstants.CaptionProperty] as string;
            disk.PNPDeviceID = moDisk[WMIConstants.PNPDeviceIDProperty] as string;
            disk.InterfaceType = moDisk[WMIConstants.InterfaceTypeProperty] as string;
            disk.MediaType = moDisk[WMIConstants.MediaTypeProperty] as string;
            try
            {
                // Convert turns a null value into 0. The three conversions run in order, so if,
                // for example, Size throws InvalidCastException, Index keeps its value while Size
                // and Partitions stay 0, and the disk is still returned.
                disk.Index = Convert.ToInt32(moDisk[WMIConstants.IndexProperty]);
                disk.Size = Convert.ToInt64(moDisk[WMIConstants.SizeProperty]);
                disk.Partitions = Convert.ToInt32(moDisk[WMIConstants.PartitionsProperty]);
            }
            catch (InvalidCastException ex)
            {
                _logger.Error(() => "Invalid Cast", ex);
            }

            _logger.Debug(
                () =>
                    string.Format("DeviceID = {0}\nModel = {1}\nDescription = {2}\nName = {3}\nCaption = {4}\nPNPDeviceID = {5}\nInterfaceType = {6}\nMediaType = {7}\nIndex = {8}\nSize = {9}\nPartitions = {10}", disk.DeviceID, disk.Model,
                                  disk.Description, disk.Name, disk.Caption, disk.PNPDeviceID, disk.InterfaceType, disk.MediaType, disk.Index, disk.Size, disk.Partitions));

            _logger.Info(() => "End<GetDisk(ManagementBaseObject moDisk)>");

            return disk;
        }

        /// <summary>
        /// Stops and releases the WMI watchers so polling ends with the session.
        /// </summary>
        public void Dispose()
        {
            if (_diskAddedWatcher != null)
            {
                _diskRemovedWatcher.Stop();
                _diskRemovedWatcher.EventArrived -= (sender, e) =>
                                                        {
                                                        };
                _diskRemovedWatcher.Dispose();
            }

            if (_diskAddedWatcher != null)
            {
                _diskAddedWatcher.Stop();
                _diskAddedWatcher.EventArrived -= (sender, e) =>
                                                      {
                                                      };
                _diskAddedWatcher.Dispose();
            }
        }

    }
}
