using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using BackItUp.WebAccess;
using Dalvetia.Dashboard.Contract.DataItem;
using Dalvetia.Dashboard.DateModel;
using Dalvetia.Dashboard.DependencyInjection;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.DeviceSettings;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using Dalvetia.Dashboard.Resource;
using Dalvetia.Dashboard.Sync;
using Utilities;
using Utilities.Log;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// The devices that the dashboard shows and copies to: the DAS drives that the DAS service
    /// reports (through 015's device management service), the NAS boxes found on the network
    /// (UPnP search), and the cloud drive accounts that WebAccessManager holds. Each DAS and NAS
    /// is described by its model's entry in the device catalog (devices.xml in the device
    /// folder). DeviceListChanged tells of each change, possibly off the UI thread.
    /// </summary>
    public static class DeviceManager
    {
        private const int NasSearchSeconds = 5;

        private static readonly object listLock = new object();
        private static readonly List<IDeviceData> devices = new List<IDeviceData>();
        private static readonly HashSet<string> knownVolumes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static IDeviceManagementService deviceManagementService;
        private static ObservableCollection<IDasSummary> dasSummaryList;
        private static UdpClient nasSearch;

        /// <summary>
        /// Asks the DAS service for its drives, starts looking for NAS boxes and lists the cloud
        /// drive accounts kept from an earlier run.
        /// </summary>
        static DeviceManager()
        {
            FindPluggedDrives();
            WebAccessManager.Instance.Init();
            AddClouds();
            try
            {
                deviceManagementService = Container.Instance.Resolve<IDeviceManagementService>();
                deviceManagementService.GetDasListCompleted += OnDasListCompleted;
                deviceManagementService.GetDasSummaryListAsync(true);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeviceManager: no DAS list: {0}", ex.Message);
            }
            StartDetectNas();
        }

        /// <summary>
        /// Raised when devices come (bAdd) or go, with their UniqueIds.
        /// </summary>
        public static event DeviceListChangeEventHandler DeviceListChanged;

        /// <summary>
        /// The devices as they are now (a copy, safe to enumerate on any thread).
        /// </summary>
        public static ReadOnlyCollection<IDeviceData> DeviceListView
        {
            get
            {
                lock (listLock)
                {
                    return devices.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// The devices whose model supports sync plans.
        /// </summary>
        public static IEnumerable<IDeviceData> SyncDeviceListView
        {
            get { return DeviceListView.Where(o => o.DeviceFetures != null && o.DeviceFetures.IsSupportSync).ToList(); }
        }

        /// <summary>
        /// The device with that UniqueId or serial number, or the one that holds that path on
        /// one of its partitions; null when none does.
        /// </summary>
        public static IDeviceData QueryDevice(string idOrPath)
        {
            if (string.IsNullOrEmpty(idOrPath))
            {
                return null;
            }
            string root = Path.IsPathRooted(idOrPath) ? Path.GetPathRoot(idOrPath) : null;
            return DeviceListView.FirstOrDefault(o => o.UniqueId == idOrPath || o.SerialNumber == idOrPath
                || (root != null && o.PartitionsRootPath != null && o.PartitionsRootPath.Any(p => string.Equals(Path.GetPathRoot(p), root, StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>
        /// The folder (under the device folder) that holds the pictures of the NAS with that UDN:
        /// its product's, when the folder has one for it; empty otherwise.
        /// </summary>
        public static string GetNasFolderName(string udn)
        {
            IDeviceData device = DeviceListView.FirstOrDefault(o => o.DeviceType == DeviceType.eDalvetiaNas && NasInfoHelper.GetNasByID(o.UniqueId) != null
                && !string.IsNullOrEmpty(udn) && udn.Replace("uuid:", string.Empty).StartsWith(NasInfoHelper.GetNasByID(o.UniqueId).DeviceUDN, StringComparison.OrdinalIgnoreCase));
            if (device == null || string.IsNullOrEmpty(device.ProductName) || !Directory.Exists(Path.Combine(UtilityFunctions.DeviceFolderPath, device.ProductName)))
            {
                return string.Empty;
            }
            return device.ProductName;
        }

        /// <summary>
        /// Searches the network for NAS boxes (UPnP root devices, at the NasSearchAddress setting)
        /// and adds each one that answers the NAS's own requests; the search runs in the
        /// background for a few seconds.
        /// </summary>
        public static void StartDetectNas()
        {
            try
            {
                string address = Properties.Settings.Default.NasSearchAddress;
                UdpClient search = new UdpClient(0);
                byte[] request = Encoding.ASCII.GetBytes("M-SEARCH * HTTP/1.1\r\nHOST: " + address + "\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\nST: upnp:rootdevice\r\n\r\n");
                int colon = address.LastIndexOf(':');
                search.Send(request, request.Length, new IPEndPoint(IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1))));
                Socket socket = search.Client;
                socket.ReceiveTimeout = 1000;
                nasSearch = search;
                new Thread(() => ReceiveNasAnswers(search, socket)) { IsBackground = true, Name = "NAS search" }.Start();
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeviceManager.StartDetectNas: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Ends a NAS search that still runs.
        /// </summary>
        public static void StopDetectNas()
        {
            UdpClient search = Interlocked.Exchange(ref nasSearch, null);
            if (search != null)
            {
                search.Close();
            }
        }

        /// <summary>
        /// Forgets the NAS boxes found so far, so that a new search lists the ones still there.
        /// </summary>
        public static void RemoveAllNasBeforeRescan()
        {
            List<string> removed = Remove(o => o.DeviceType == DeviceType.eDalvetiaNas);
            removed.ForEach(NasInfoHelper.RemoveNAS);
            RaiseDeviceListChanged(false, removed);
        }

        /// <summary>
        /// Lists each cloud drive account that WebAccessManager holds (signed in, or kept from an
        /// earlier run) and that is still authorized (not signed out since) and the list lacks,
        /// as a cloud device named as the drive's client names it (Dropbox, OneDrive, Google
        /// Drive), and marks its account (MainWindowViewModel's DropBoxData and the others)
        /// signed in.
        /// </summary>
        public static void AddClouds()
        {
            var added = new List<string>();
            foreach (SnsSite site in new[] { SnsSite.Dropbox, SnsSite.OneDrive, SnsSite.GoogleDrive })
            {
                WebAccessBase client = WebAccessManager.Instance.GetClient(site);
                if (client == null || !client.IsAuthorized(false))
                {
                    continue;
                }
                long total;
                long used;
                long.TryParse(client.LoginTotal, out total);
                long.TryParse(client.LoginUsedSpace, out used);
                var info = new DeviceSettingInfo
                {
                    UniqueId = client.SiteName,
                    ProductID = client.SiteName,
                    ProductName = client.SiteName,
                    ProductLabel = client.SiteName,
                    DeviceType = DeviceType.eDalvetiaCloud,
                    IsDalvetiaDevice = true,
                    IsConnecting = true,
                    Capacity = total,
                    FreeSpace = total - used,
                };
                CloudUserInfo account = site == SnsSite.Dropbox ? MainWindowViewModel.Instance.DropBoxData
                    : site == SnsSite.OneDrive ? MainWindowViewModel.Instance.OneDriveData : MainWindowViewModel.Instance.GoogleDriveData;
                account.EmailAddress = client.LoginEmail;
                account.IsLogin = true;
                if (Add(info))
                {
                    added.Add(info.UniqueId);
                }
            }
            RaiseDeviceListChanged(true, added);
        }

        /// <summary>Takes Dropbox off the list (its user signed out).</summary>
        public static void DeleteDropbox()
        {
            RemoveCloud("Dropbox");
        }

        /// <summary>Takes OneDrive off the list (its user signed out).</summary>
        public static void DeleteOneDrive()
        {
            RemoveCloud("OneDrive");
        }

        /// <summary>Takes Google Drive off the list (its user signed out).</summary>
        public static void DeleteGoogleDrive()
        {
            RemoveCloud("Google Drive");
        }

        /// <summary>
        /// The volumes that were plugged since the last call (removable and fixed drives that are
        /// ready), each with the device it belongs to when that is known.
        /// </summary>
        public static SyncDevice[] FindPluggedDrives()
        {
            var plugged = new List<SyncDevice>();
            var volumes = new List<string>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (!drive.IsReady || (drive.DriveType != DriveType.Removable && drive.DriveType != DriveType.Fixed))
                    {
                        continue;
                    }
                    string root = drive.RootDirectory.FullName;
                    volumes.Add(root);
                    if (knownVolumes.Contains(root))
                    {
                        continue;
                    }
                    IDeviceData device = QueryDevice(root);
                    plugged.Add(new SyncDevice
                    {
                        UniqueID = device != null ? device.UniqueId : root,
                        DeviceName = device != null ? device.ProductLabel : (string.IsNullOrEmpty(drive.VolumeLabel) ? root : drive.VolumeLabel),
                        SerialNumber = device != null ? device.SerialNumber : string.Empty,
                        VolumnSN = UtilityFunctions.GetVolumeSerialNumber(root),
                        DriveLetter = root,
                        DriveType = drive.DriveType,
                    });
                }
                catch (IOException)
                {
                }
            }
            knownVolumes.Clear();
            knownVolumes.UnionWith(volumes);
            return plugged.ToArray();
        }

        /// <summary>
        /// A drive came or went (the main window's device change): the NAS shares whose drive
        /// letters are gone are taken off their NAS.
        /// </summary>
        public static void OnDeviceChanged()
        {
            var changed = new List<string>();
            NasDeviceInfo nas;
            while ((nas = NasInfoHelper.FindDisconnectDriver()) != null)
            {
                changed.Add(nas.UniqueId);
            }
            if (changed.Count > 0)
            {
                RaiseDeviceListChanged(false, changed);
            }
        }

        private static void OnDasListCompleted(object sender, EventArgs e)
        {
            if (dasSummaryList != null)
            {
                dasSummaryList.CollectionChanged -= OnDasSummaryListChanged;
            }
            dasSummaryList = deviceManagementService.DasSummaryList;
            if (dasSummaryList != null)
            {
                dasSummaryList.CollectionChanged += OnDasSummaryListChanged;
            }
            OnDasSummaryListChanged(null, null);
        }

        /// <summary>
        /// Brings the DAS drives of the list in line with the DAS service's: drives that went
        /// are taken off, drives that came are added.
        /// </summary>
        private static void OnDasSummaryListChanged(object sender, EventArgs e)
        {
            List<IDasSummary> summaries = dasSummaryList == null ? new List<IDasSummary>() : dasSummaryList.Where(o => o != null && !string.IsNullOrEmpty(o.SerialNumber)).ToList();
            List<string> removed = Remove(o => o.DeviceType == DeviceType.eDalvetiaDas && !summaries.Any(s => s.SerialNumber == o.UniqueId));
            RaiseDeviceListChanged(false, removed);

            DasDevicesInfo catalog = ReadCatalog();
            var added = new List<string>();
            foreach (IDasSummary das in summaries)
            {
                if (QueryDevice(das.SerialNumber) == null && Add(CreateDas(das, catalog)))
                {
                    added.Add(das.SerialNumber);
                }
            }
            RaiseDeviceListChanged(true, added);
        }

        private static IDeviceData CreateDas(IDasSummary das, DasDevicesInfo catalog)
        {
            device model = FindModel(catalog, das.ProductID, das.PID);
            var roots = (das.DriveLetter ?? string.Empty).Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(o => o != "UNKNOWN").Select(o => o + @":\").ToList();
            var info = new DeviceSettingInfo
            {
                UniqueId = das.SerialNumber,
                SerialNumber = das.SerialNumber,
                DeviceID = das.DeviceID,
                ProductID = das.ProductID,
                ProductName = model == null ? das.Model : model.product_name,
                ProductLabel = model == null ? das.Model : model.label,
                Color = model == null ? null : model.color,
                DeviceFetures = model == null ? null : model.features,
                Model = das.Model,
                FirmWare = das.Firmwarevesion,
                VID = das.VID,
                DeviceType = DeviceType.eDalvetiaDas,
                IsDalvetiaDevice = das.IsDalvetiaDevice,
                IsConnecting = true,
                Capacity = das.Size,
                DriveLetter = das.DriveLetter,
                PartitionsRootPath = roots,
                IsSupportLedSetting = das.LedSupported,
                IsSupportPowerSetting = das.PowerSupported,
            };
            SetImages(info);
            info.RefreshFreeSpace();
            return info;
        }

        /// <summary>
        /// The device's pictures: in its product's folder under the device folder, in the
        /// folder of its colour ("Default" when it has none).
        /// </summary>
        private static void SetImages(DeviceSettingInfo info)
        {
            info.ImagePath = Path.Combine(Path.Combine(UtilityFunctions.DeviceFolderPath, info.ProductName ?? string.Empty), string.IsNullOrEmpty(info.Color) ? "Default" : info.Color);
            info.SmallImage = Path.Combine(info.ImagePath, StringConstant.DeviceSmallImg);
            info.MiddleImage = Path.Combine(info.ImagePath, StringConstant.DeviceMiddleImg);
            info.LargeImage = Path.Combine(info.ImagePath, StringConstant.DeviceLargeImg);
        }

        /// <summary>
        /// Reads the answers to a NAS search until it ends or is stopped, and looks at each device
        /// that answered once. It reads the search's socket itself, which StopDetectNas may close
        /// at any time (the UdpClient forgets its socket when closed).
        /// </summary>
        private static void ReceiveNasAnswers(UdpClient search, Socket socket)
        {
            var seen = new HashSet<string>();
            var buffer = new byte[65536];
            DateTime end = DateTime.Now.AddSeconds(NasSearchSeconds);
            try
            {
                while (DateTime.Now < end && nasSearch == search)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string answer;
                    try
                    {
                        answer = Encoding.ASCII.GetString(buffer, 0, socket.ReceiveFrom(buffer, ref from));
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    string location = answer.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)
                        .Where(o => o.StartsWith("LOCATION:", StringComparison.OrdinalIgnoreCase)).Select(o => o.Substring(9).Trim()).FirstOrDefault();
                    if (!string.IsNullOrEmpty(location) && seen.Add(location))
                    {
                        AddNas(location);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                Interlocked.CompareExchange(ref nasSearch, null, search);
                search.Close();
            }
        }

        /// <summary>
        /// Adds the NAS whose UPnP description is at location, if it answers the NAS's own
        /// requests: by the Cirus model's requests (serial number, firmware, users), else by the
        /// Cumulus's (firmware, users). A share of it that is still mapped goes on its map paths.
        /// </summary>
        private static void AddNas(string location)
        {
            try
            {
                var description = new XmlDocument();
                description.Load(location);
                XmlNamespaceManager names = new XmlNamespaceManager(description.NameTable);
                names.AddNamespace("u", "urn:schemas-upnp-org:device-1-0");
                XmlNode deviceNode = description.SelectSingleNode("/u:root/u:device", names);
                string udn = deviceNode == null ? null : deviceNode.SelectSingleNode("u:UDN", names).InnerText.Trim().Replace("uuid:", string.Empty);
                if (string.IsNullOrEmpty(udn))
                {
                    return;
                }
                var nas = new NasDeviceInfo
                {
                    DeviceUDN = udn.Substring(0, Math.Max(0, udn.LastIndexOf('-'))),
                    IP = new Uri(location).Host,
                };
                string firmware;
                if (nas.DeviceUDN == NasInfoHelper.CirusUDN)
                {
                    nas.SerialNumber = NasInfoHelper.GetSerialNumber(nas.IP);
                    firmware = NasInfoHelper.GetFirmware(nas.IP);
                    nas.AllUserNames = NasInfoHelper.GetAllUserNames(nas.IP);
                }
                else
                {
                    nas.SerialNumber = udn;
                    firmware = NasInfoHelper.GetCumulusNasFirmware(nas.IP);
                    nas.AllUserNames = NasInfoHelper.GetCumulusNasUserNames(nas.IP);
                }
                if (string.IsNullOrEmpty(nas.SerialNumber) || string.IsNullOrEmpty(firmware))
                {
                    return;
                }
                nas.UniqueId = nas.SerialNumber;
                string publicShare = string.Format(@"\\{0}\Public", nas.IP);
                string letter = NasMapHelper.GetMapLetter(publicShare);
                if (!string.IsNullOrEmpty(letter))
                {
                    nas.MapPaths.Add(new NasMapPath { NetWorkPath = publicShare, PathType = NasPathType.Public, DriverLetter = letter });
                }
                NasInfoHelper.AddNAS(nas);

                string modelName = deviceNode.SelectSingleNode("u:modelName", names).InnerText.Trim();
                device model = FindModel(ReadCatalog(), modelName, 0);
                var info = new DeviceSettingInfo
                {
                    UniqueId = nas.UniqueId,
                    SerialNumber = nas.SerialNumber,
                    ProductID = modelName,
                    ProductName = model == null ? modelName : model.product_name,
                    ProductLabel = deviceNode.SelectSingleNode("u:friendlyName", names).InnerText.Trim(),
                    Color = model == null ? null : model.color,
                    DeviceFetures = model == null ? null : model.features,
                    Model = modelName,
                    FirmWare = firmware,
                    DeviceType = DeviceType.eDalvetiaNas,
                    IsDalvetiaDevice = true,
                    IsConnecting = true,
                    DriveLetter = nas.DriveLetters,
                };
                SetImages(info);
                if (Add(info))
                {
                    RaiseDeviceListChanged(true, new List<string> { nas.UniqueId });
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeviceManager: {0} is no NAS of ours: {1}", location, ex.Message);
            }
        }

        /// <summary>
        /// The device catalog, devices.xml in the device folder; null when it can't be read.
        /// </summary>
        private static DasDevicesInfo ReadCatalog()
        {
            try
            {
                using (TextReader reader = new StreamReader(Path.Combine(UtilityFunctions.DeviceFolderPath, StringConstant.DasDevicesInfoFileName)))
                {
                    return (DasDevicesInfo)new XmlSerializer(typeof(DasDevicesInfo)).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeviceManager: no device catalog: {0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The catalog's entry of the model named productId: the one entry of that name, or among
        /// several the one whose product id ranges (hexadecimal) hold pid; the "Others" entry when
        /// the catalog has none of that name.
        /// </summary>
        private static device FindModel(DasDevicesInfo catalog, string productId, int pid)
        {
            if (catalog == null)
            {
                return null;
            }
            List<device> models = catalog.device.Where(o => o.FW_name == productId).ToList();
            if (models.Count == 0)
            {
                return catalog.device.FirstOrDefault(o => o.FW_name == "Others");
            }
            return models.Count == 1 ? models[0] : models.FirstOrDefault(o => o.Range.Any(r => Convert.ToUInt32(r.start, 16) <= pid && pid <= Convert.ToUInt32(r.end, 16)));
        }

        private static void RemoveCloud(string productId)
        {
            List<string> removed = Remove(o => o.DeviceType == DeviceType.eDalvetiaCloud && o.ProductID == productId);
            RaiseDeviceListChanged(false, removed);
        }

        private static bool Add(IDeviceData device)
        {
            lock (listLock)
            {
                if (devices.Any(o => o.UniqueId == device.UniqueId))
                {
                    return false;
                }
                devices.Add(device);
                return true;
            }
        }

        private static List<string> Remove(Func<IDeviceData, bool> which)
        {
            lock (listLock)
            {
                List<IDeviceData> removed = devices.Where(which).ToList();
                devices.RemoveAll(o => removed.Contains(o));
                return removed.Select(o => o.UniqueId).ToList();
            }
        }

        private static void RaiseDeviceListChanged(bool added, List<string> uniqueIds)
        {
            DeviceListChangeEventHandler handler = DeviceListChanged;
            if (handler != null && uniqueIds.Count > 0)
            {
                handler(added, uniqueIds);
            }
        }
    }
}
