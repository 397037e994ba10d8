/*
 * Tracks attached DAS devices and mirrors them to a remote session as config records. Init loads
 * assemblies and resolves a controller for the DAS service. If the service is not running, Init
 * tries to start it through a helper executable, then subscribes to the device-management service
 * and requests the summary list asynchronously. When the list arrives, its CollectionChanged event
 * is hooked, so later adds, removes and replaces post or delete records on background threads
 * while the user is logged in. The public bulk methods walk the current list and post or delete
 * wifi and DAS records for each device in it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.NordeRix;
using Dalvetia.Dashboard.Utils;
using Dalvetia.Dashboard.Utils.ServiceControllerNamespace;
using UserDataCollection.HttpHelper;
using NBWcfRestLib.WifiControl;
using NBWcfRestLib.Common;
using System.Reflection;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Holds one device's display data; the two string properties format the raw counts through the
    /// capacity converter each time they are read.
    /// </summary>
    public class DeviceDetail
    {
        public string productName { set; get; }
        public string color { set; get; }

        public string freeSpaceString
        {
            get { return Utilities.UtilityFunctions.CoverterCapacityToString(freeSpace, true, true); }
        }

        public long freeSpace { set; get; }

        public long capacity { set; get; }

        public string capacityString
        {
            get { return Utilities.UtilityFunctions.CoverterCapacityToString(capacity, true, true); }
        }

        /// <summary>
        /// Returns the product name, so anything that displays this object shows that name.
        /// </summary>
        public override string ToString()
        {
            return productName;
        }

        public string SerialNumber { set; get; }
        public string PartitionLetters { set; get; }
    }

    public static class DeviceManager
    {
        /// <summary>
        /// Set only by Init once the service has started; if Init returns early it stays null and
        /// no summary list ever arrives.
        /// </summary>
        private static IDeviceManagementService _deviceManagementService;
        private const string DasServiceName = "Dalvetia Dashboard Services";
        private const string ServiceControllerParameterName = "serviceName";
        /// <summary>
        /// Used for the first wait only; the wait after the start attempt uses 30 instead.
        /// </summary>
        private const int ServiceStartTimeout = 5;
        /// <summary>
        /// These two strings go into each record's type field to tell wifi records from DAS
        /// records.
        /// </summary>
        public const string InfoWIFIType = "wifi";
        public const string InfoDASType = "DAS";

        /// <summary>
        /// Replaced each time the summary list completes; the change handler is moved from the old
        /// collection to the new one.
        /// </summary>
        private static ObservableCollection<IDasSummary> DasSummaryList;

        public static List<DeviceDetail> DasList
        {
            get
            {
                // Null before the first summary list arrives, and also when building the
                // projection throws.
                if (DasSummaryList == null)
                    return null;
                try
                {
                    // Only the drive letter and serial number are copied; product name, color and
                    // sizes stay unset in this projection.
                    var detailList =
                        DasSummaryList.Select(o => new DeviceDetail(){PartitionLetters = o.DriveLetter, SerialNumber =  o.SerialNumber}).ToList();
                    return detailList;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the device catalog XML from the path the token helper gives; any failure,
        /// including a missing file, yields null.
        /// </summary>
        private static DasDevicesInfo DeserializeDasDevicesInfoFromXML()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(DasDevicesInfo));
                var path = TokenHelper.GetDeviceXmlPath();
                Trace.WriteLine(path);
                using (TextReader reader = new StreamReader(path))
                {
                    return (DasDevicesInfo)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static void Init()
        {
            try
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Init Start!"));
                var assemblyLoader = new AssemblyLoader();
                assemblyLoader.AutoLoad();

                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Find Das service"));
                // Resolve receives the service name under the parameter name constant, which binds
                // this controller to the DAS service.
                var serviceController = Container.Instance.Resolve<IServiceController>(new Dictionary<string, object>()
                {
                    { ServiceControllerParameterName, DasServiceName},
                });
                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Das service Installed?"));
                // If the service is not installed, Init ends without a device service, so DasList
                // stays null.
                if (!serviceController.GetServiceInstalledStatus())
                {
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Das service Installed False!"));
                    return;
                }
                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Das service Started?"));
                // If the service is not up within the short timeout, a helper executable in this
                // assembly's folder is launched through the shell with elevation, and Init waits
                // for it to exit.
                if (!serviceController.WaitUntilServiceStart(ServiceStartTimeout))
                {
                    try
                    {
                        NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Das service Started? False"));
                        NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Start Das service"));
                        ProcessStartInfo startInfo = new ProcessStartInfo();

                        startInfo.UseShellExecute = true;
                        var currentPath = Assembly.GetExecutingAssembly().Location;
                        var directoryInfo = Directory.GetParent(currentPath);
                        startInfo.WorkingDirectory = directoryInfo.FullName;
                        startInfo.FileName = startInfo.WorkingDirectory + "\\StartService.exe";
                        startInfo.CreateNoWindow = true;
                        // The runas verb asks the shell for elevation, which only works because
                        // UseShellExecute is set.
                        startInfo.Verb = "runas";
                        using (var exeProcess = Process.Start(startInfo))
                        {
                            exeProcess.WaitForExit();
                        }
                    }
                    catch
                    {
                        
                    }
                }

                // Waits again, now up to 30, whether or not the launch succeeded. A launch failure
                // is swallowed above, so this wait decides whether Init continues.
                if (!serviceController.WaitUntilServiceStart(30))
                {
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("*DeviceManager* Start Das service Failed"));
                    return;
                }

                _deviceManagementService = Container.Instance.Resolve<IDeviceManagementService>();
                // The completion handler is attached before the request starts, so a completion
                // raised during the call is not missed.
                _deviceManagementService.GetDasListCompleted += _deviceManagementService_GetDasListCompleted;
                _deviceManagementService.GetDasSummaryListAsync(true);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.Message);
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Runs when the async list request finishes. It moves the change subscription to the
        /// service's current collection and, when logged in, posts full records for all devices on
        /// a new thread.
        /// </summary>
        static void _deviceManagementService_GetDasListCompleted(object sender, EventArgs e)
        {
            NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**********************_deviceManagementService_GetDasListCompleted"));
            if (DasSummaryList != null)
            {
                // Unhooking the previous collection first means only the current collection's
                // changes reach the handler.
                DasSummaryList.CollectionChanged -= DasSummaryList_CollectionChanged;
            }

            DasSummaryList = _deviceManagementService.DasSummaryList;

            if (DasSummaryList != null)
            {
                DasSummaryList.CollectionChanged += DasSummaryList_CollectionChanged;
            }
            if (TokenHelper.IsLogin())
            {
                Thread CleanupThread = new Thread(AddAllInfo);
                CleanupThread.Start();
            }
        }

        /// <summary>
        /// Builds display details for one device. Label and color come from catalog entries whose
        /// firmware name matches the product ID. Free space is capacity minus the space used on the
        /// device's partitions. Returns null when the catalog cannot be read or any step throws.
        /// </summary>
        private static DeviceDetail FillDasDetailInfo(IDasSummary item)
        {
            try
            {
                DasDevicesInfo dasDevicesInfo = DeserializeDasDevicesInfoFromXML();
                if (dasDevicesInfo == null)
                {
                    NBWcfRestLib.Common.LogHelper.WriteLine(
                        string.Format("!!!!!!!!!!!!!!!!!!!!!! DeserializeDasDevicesInfoFromXML null"));
                    return null;
                }

                var deviceInfo = new DeviceDetail();

                deviceInfo.capacity = item.Size;

                var deviceList = dasDevicesInfo.device.Where(i => i.FW_name == item.ProductID);

                var count = deviceList.Count();
                // With no catalog match the entry named Others is used; First throws if that entry
                // is absent, and the outer catch then returns null.
                if (count == 0)
                {
                    var oDevConfig =
                        dasDevicesInfo.device.First(i => i.FW_name == "Others");
                    deviceInfo.productName = oDevConfig.label;
                    deviceInfo.color = oDevConfig.color;
                }
                else if (count == 1)
                {
                    deviceInfo.productName = deviceList.First().label;
                    deviceInfo.color = deviceList.First().color;
                }
                else
                {
                    // Several entries share the firmware name, so the product's PID picks among
                    // them. Each entry's ranges hold hexadecimal start and end strings, and the
                    // first entry with a range containing the PID wins. For example, start "1000"
                    // and end "10FF" give 4096 to 4351, so PID 4176 matches. If none match, name
                    // and color stay null.
                    foreach (var oDev in deviceList)
                    {
                        var ranges = oDev.Range;
                        if (ranges.Count(i => Convert.ToUInt32(i.start, 16) <= item.PID && item.PID <= Convert.ToUInt32(i.end, 16)) != 0)
                        {
                            deviceInfo.productName = oDev.label;
                            deviceInfo.color = oDev.color;
                            break;
                        }
                    }
                }

                //Get free free space
                long usedSpace = 0;
                // Drive letters arrive as one string such as "E: F:". Splitting on colon and space
                // yields "E" and "F", and each drive's used space, total minus free, is added up.
                // Empty values and the literal UNKNOWN skip the sum.
                var driveLetter = item.DriveLetter;
                if (!string.IsNullOrEmpty(driveLetter) && !string.Equals(driveLetter, "UNKNOWN"))
                {
                    char[] delimiterChars = { ':', ' ' };
                    var partitions = item.DriveLetter.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var letter in partitions)
                    {
                        if (letter == " ")
                        {
                            continue;
                        }
                        try
                        {
                            // A drive that cannot be read, such as one that is not ready, adds
                            // nothing instead of failing the whole detail.
                            var driveInfo = new DriveInfo(letter);
                            usedSpace += (driveInfo.TotalSize - driveInfo.TotalFreeSpace);
                        }
                        catch
                        {
                        }
                    }
                }
                // Free space is measured against device capacity, not against the partitions' own
                // totals: capacity 1000 with 300 used on E and 200 on F gives 500.
                deviceInfo.freeSpace = deviceInfo.capacity - usedSpace;

                return deviceInfo;
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Appends config records for one device to configs: a wifi record holding the current
        /// connection info string, a DAS record, or both. With bAdd true the DAS record's body is
        /// the JSON-serialized DeviceDetail. With bAdd false the record carries only the serial
        /// number and type.
        /// </summary>
        private static void CreateConfigs(List<ConfigInfo2> configs, IDasSummary item, InfoType type, bool bAdd)
        {
            try
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! CreateConfigs type {0}, bAdd: {1}", type, bAdd));
                if (type == InfoType.WIFI || type == InfoType.BOTH)
                {
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! create wifi config"));
                    var wifiInfo = new ConfigInfo2();
                    wifiInfo.body = WifiStatus.Instance.ConnectionInfoString;
                    wifiInfo.device_sn = item.SerialNumber;
                    wifiInfo.type = InfoWIFIType;
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! wifiInfo body {0}", wifiInfo.body));
                    configs.Add(wifiInfo);
                }

                if (type == InfoType.DAS || type == InfoType.BOTH)
                {
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! create das config"));
                    var dasInfo = new ConfigInfo2();
                    if (bAdd)
                    {
                        var device = FillDasDetailInfo(item);
                        if (device == null)
                        {
                            NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! device == null"));
                            // Returning here drops the DAS record but keeps any wifi record
                            // already added for this device.
                            return;
                        }
                        dasInfo.body = JsonHelper.Serialize(device);
                        NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("!!!!!!!!!!!!!!!!!!!!!! dasinfo body {0}", dasInfo.body));
                    }
                    dasInfo.device_sn = item.SerialNumber;
                    dasInfo.type = InfoDASType;

                    configs.Add(dasInfo);
                }
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }

        }

        /// <summary>
        /// Posts full wifi and DAS records for newly added devices; nothing is sent when the list
        /// is null or no record was built.
        /// </summary>
        private static void AddDeviceInfo(List<IDasSummary> dasList)
        {
            try
            {
                if (dasList == null)
                {
                    return;
                }

                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in dasList)
                {
                    CreateConfigs(configs, item, InfoType.BOTH, true);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Add Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;

                SessionHelper.Instance.PostIInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Deletes records for removed devices; the records are built with bAdd false, so DAS
        /// bodies stay unset.
        /// </summary>
        private static void RemoveDeviceInfo(List<IDasSummary> dasList)
        {
            try
            {
                if (dasList == null)
                {
                    return;
                }

                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in dasList)
                {
                    CreateConfigs(configs, item, InfoType.BOTH, false);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Remove Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;

                SessionHelper.Instance.DeleteInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Runs on a worker thread with the collection event args. NewItems or OldItems is null for
        /// actions that carry none, so each projection is wrapped and left null on failure, and the
        /// add or remove helper then returns without sending. Replace deletes the old records
        /// before posting the new ones; Move and Reset send nothing.
        /// </summary>
        private static void NotifyService(object Eparam)
        {
            var e = (NotifyCollectionChangedEventArgs)Eparam;
            List<IDasSummary> added = null;
            try
            {
                added = e.NewItems.OfType<IDasSummary>().ToList();
            }
            catch (Exception)
            {
            }

            List<IDasSummary> removed = null;
            try
            {
                removed = e.OldItems.OfType<IDasSummary>().ToList();
            }
            catch (Exception)
            {
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddDeviceInfo(added);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                RemoveDeviceInfo(removed);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                RemoveDeviceInfo(removed);
                AddDeviceInfo(added);
            }
        }

        /// <summary>
        /// Posts a wifi-only record with the current connection string for each known device. If no
        /// summary list has arrived yet, the loop throws and the exception is only logged.
        /// </summary>
        public static void ReplaceAllWifiInfo()
        {
            try
            {
                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in DasSummaryList)
                {
                    CreateConfigs(configs, item, InfoType.WIFI, false);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Add Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;

                SessionHelper.Instance.PostIInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Deletes wifi and DAS records for all devices, and checks the login state itself,
        /// returning without sending when logged out.
        /// </summary>
        public static void RemoveAllInfo()
        {
            try
            {
                if (!TokenHelper.IsLogin())
                {
                    return;
                }
                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in DasSummaryList)
                {
                    CreateConfigs(configs, item, InfoType.BOTH, false);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Remove Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;

                SessionHelper.Instance.DeleteInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Posts wifi and DAS records for each device, but builds the DAS records in the bare form
        /// with no detail body, unlike AddAllInfo.
        /// </summary>
        public static void InitAllInfo()
        {
            try
            {
                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in DasSummaryList)
                {
                    CreateConfigs(configs, item, InfoType.BOTH, false);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Add Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;

                SessionHelper.Instance.PostIInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Posts wifi and full DAS records for each device; the completion handler runs this on a
        /// new thread after login.
        /// </summary>
        public static void AddAllInfo()
        {
            try
            {
                var infos = new ConfigsInfo();
                var configs = new List<ConfigInfo2>();
                foreach (var item in DasSummaryList)
                {
                    CreateConfigs(configs, item, InfoType.BOTH, true);
                    NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("**Add Device: {0}", item.SerialNumber));
                }
                if (configs.Count <= 0)
                {
                    return;
                }
                infos.data = configs;
                NBWcfRestLib.Common.LogHelper.WriteLine(string.Format("Post info"));
                SessionHelper.Instance.PostIInfo(infos);
            }
            catch (Exception e)
            {
                NBWcfRestLib.Common.LogHelper.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Acts only when logged in, and hands the event to a new thread so the code raising the
        /// change is not held while records are built and posted.
        /// </summary>
        static void DasSummaryList_CollectionChanged(object sender,
          NotifyCollectionChangedEventArgs e)
        {
            if (e != null && TokenHelper.IsLogin())
            {
                Thread CleanupThread = new Thread(new ParameterizedThreadStart(NotifyService));
                CleanupThread.Start(e);
            }
        }
    }
}
