/*
 * Drives the dialog shown when sync-capable devices are detected: it lists the devices, lets the
 * user pick one and choose which personal folders to sync, then builds and runs a sync job. The
 * constructor builds the folder filter tree and a fresh job configuration. Init and Update feed
 * devices in, and with a single device the list is skipped and the filter view is shown at once.
 * Selecting a device sets _selectedDevice, which SyncNowCommand and save need. SyncNowCommand
 * writes the chosen source paths, extension filter and target drive into the job, saves and runs
 * it, then closes the dialog and navigates to the sync page.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Ellemex.Framework.Wpf;
using NBEngineLib;
using Ellemex.BackItUp.ViewModels;
using Ellemex.BackItUp.Commands;
using BackItUp.Common;
using Ellemex.BackItUp.Navigation;
using Ellemex.BackItUp.Models;
using Utilities.Log;
using Utilities;

namespace Dalvetia.Dashboard.Sync
{
    public class DetectedSyncDeviceViewModel : ViewModelBase
    {
        private bool _isFilterVisible;
        /// <summary>
        /// Held but not read anywhere in this class.
        /// </summary>
        private DetectSyncDevice _visual;
        /// <summary>
        /// Set either by Init, when exactly one device arrives, or by SelectCommand; save uses it
        /// as the sync target.
        /// </summary>
        private SyncDevice _selectedDevice;
        /// <summary>
        /// Created once in the constructor and filled in by save just before the job is saved and
        /// run.
        /// </summary>
        private UIJobData _uiJobData;

        /// <summary>
        /// Devices shown for the user to choose from; stays empty when Init receives a single
        /// device.
        /// </summary>
        private ObservableCollection<SyncDevice> _newSyncDevices = new ObservableCollection<SyncDevice>();
        /// <summary>
        /// Flat list of the filter items, the personal parent first and its four children after it;
        /// save looks up the parent by its Personal type.
        /// </summary>
        private ObservableCollection<FileTypeItem> _fileTypes = new ObservableCollection<FileTypeItem>();

        private ICommand _closeCommand;
        private ICommand _selectCommand;
        private ICommand _customSyncCommand;
        private ICommand _syncNowCommand;

        /// <summary>
        /// The setter raises no change notification, so replacing the collection does not refresh
        /// bound views.
        /// </summary>
        public ObservableCollection<SyncDevice> NewSyncDevices
        {
            get
            {
                return this._newSyncDevices;
            }
            set
            {
                if (this._newSyncDevices != value)
                {
                    this._newSyncDevices = value;
                }
            }
        }

        public ObservableCollection<FileTypeItem> FileTypes
        {
            get
            {
                return this._fileTypes;
            }
            set
            {
                if (this._fileTypes != value)
                {
                    this._fileTypes = value;
                }
            }
        }

		#region  visibale

        public bool IsFilterVisible
        {
            get
            {
                return this._isFilterVisible;
            }
            set
            {
                if (this._isFilterVisible != value)
                {
                    this._isFilterVisible = value;
                    this.OnPropertyChanged("IsFilterVisible");
                }
            }
        }

        private bool _isDeviceVisible = true;
        public bool IsDeviceVisible
        {
            get
            {
                return this._isDeviceVisible;
            }
            set
            {
                if (this._isDeviceVisible != value)
                {
                    this._isDeviceVisible = value;
                    this.OnPropertyChanged("IsDeviceVisible");
                }
            }
        }

        /// <summary>
        /// Localized prefix followed by the selected device name, for example the prefix then " USB
        /// Drive"; only the prefix when nothing is selected.
        /// </summary>
        public string CreatePlanTitle
        {
            get
            {
                if (null != _selectedDevice)
                {
                    return $"{UtilityFunctions.LoadString("IDS_CREATE_SYNC_PLAN_ON")} {_selectedDevice.DeviceName}";
                }
                return UtilityFunctions.LoadString("IDS_CREATE_SYNC_PLAN_ON");
            }
        }

		#endregion

        /// <summary>
        /// Recomputed on every access, so devices added earlier in the same Update loop are seen
        /// and are not added twice. Returns null when the list is empty or the first ID is null.
        /// </summary>
        private List<string> allDeviceID
        {
            get
            {
                var idlist = from o in _newSyncDevices
                             select o.UniqueID;
                if ( idlist != null && idlist.FirstOrDefault() != null )
                {
                    return idlist.ToList();
                }
                return null;
            }
        }

		#region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="DetectedSyncDeviceViewModel"/> class.
        /// </summary>
        /// <param name="visual">The visual.</param>
        public DetectedSyncDeviceViewModel(DetectSyncDevice visual)
        {
            // Errors from either init step are logged and swallowed, so the instance can exist
            // with incomplete filters or a null _uiJobData.
            this._visual = visual;
            try
            {
                this.initFilters();
                this.initJobData();
            }
            catch ( Exception ex )
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Inits the specified devices.
        /// </summary>
        /// <param name="devices">The devices.</param>
        public void Init(SyncDevice[] devices)
        {
            if ( null == devices )
            {
                return;
            }
            // Only the first element is tested here; later nulls are filtered out below.
            if ( devices.FirstOrDefault() == null )
            {
                return;
            }
            var newDevices = from o in devices
                where o != null
                select o;
            if ( newDevices == null || newDevices.FirstOrDefault() == null )
            {
                return;
            }
            // One device needs no choice: the device list is hidden and the filter view shown with
            // that device selected. Such a device is not added to _newSyncDevices.
            if ( newDevices.Count() == 1 )
            {
                IsDeviceVisible = false;
                IsFilterVisible = true;
                _selectedDevice = newDevices.FirstOrDefault();
            }
            else
            {
                foreach ( var device in newDevices )
                {
                    _newSyncDevices.Add(device);
                }
            }
        }

        /// <summary>
        /// Updates the specified devices.
        /// </summary>
        /// <param name="devices">The devices.</param>
        public void Update(SyncDevice[] devices)
        {
            // Adds only devices whose UniqueID is not already listed. While the list is empty,
            // allDeviceID is null, so nothing is added.
            if ( null == devices )
            {
                return;
            }
            if ( devices.FirstOrDefault() == null )
            {
                return;
            }
            foreach ( var device in devices )
            {
                if ( device != null && allDeviceID != null && !allDeviceID.Contains(device.UniqueID))
                {
                   _newSyncDevices.Add(device);
                }
            }
        }
		#endregion

        private void initFilters()
        {
            // The "all personal files" parent; its path is the parent directory of the Personal
            // folder, and its empty filter means no extension restriction when it is chosen.
            var persAll = new FileTypeItem(null, NBEngineLib.PATHLIST_TYPE.Personal, UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), true)
                {
                    IsChecked = false,
                }; 
            persAll.Path = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            persAll.Filter = string.Empty;
            this._fileTypes.Add(persAll);

            var docAll = new FileTypeItem(persAll, NBEngineLib.PATHLIST_TYPE.Documents, UtilityFunctions.LoadString("IDS_DOCUMENTS"), UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), true)
                {
                    IsChecked = false,
                };
            docAll.Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Each extension list ends with a comma so that save can concatenate the lists of
            // several checked items straight into one comma-separated string.
            docAll.Filter =
                "doc,docx,docm,txt,xls,ppt,pptx,pptm,pdf,ps,rtf,dot,xlsx,xlsm,xml,xps,wpd,wks,wps,wdb,wri,htm,html,123,odf,odt,ods,odp,mobi,azw,prc,";
            // Children are attached to the parent and also added to the flat _fileTypes list that
            // save scans.
            persAll.AddChild(docAll);
            this._fileTypes.Add(docAll);

            var musAll = new FileTypeItem(persAll, NBEngineLib.PATHLIST_TYPE.Music, UtilityFunctions.LoadString("IDS_MUSIC"), UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), true);
            musAll.Path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            musAll.Filter = "aac,ac3,asf,flac,m4a,mp3,mp4,ogg,ra,rm,rmvb,wav,wma,m3u,pls,";
            persAll.AddChild(musAll);
            this._fileTypes.Add(musAll);

            var picAll = new FileTypeItem(persAll, NBEngineLib.PATHLIST_TYPE.Images, UtilityFunctions.LoadString("IDS_IMAGES"), UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), true);
            picAll.Path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            picAll.Filter = "jpg,jpeg,bmp,png,gif,tiff,";
            persAll.AddChild(picAll);
            this._fileTypes.Add(picAll);

            var vidAll = new FileTypeItem(persAll, NBEngineLib.PATHLIST_TYPE.Videos, UtilityFunctions.LoadString("IDS_VIDEOS"), UtilityFunctions.LoadString("IDS_ALL_PERSONAL_FILES"), true);
            vidAll.Path = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            vidAll.Filter =
                "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";
            persAll.AddChild(vidAll);
            this._fileTypes.Add(vidAll);
        }

        private void initJobData()
        {
            // Starts from the stored backup configuration, then overrides the properties that make
            // this a new synchronize job with its own GUID, a unique name and the current creation
            // time.
            IJobData data = new JobData();
            data.Load(NBEngineLib.READ_DATA_TYPES.RD_READ_CONFIG_FILE_BACKUP, string.Empty, false, false);

            var uid = Guid.NewGuid().ToString();
            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_KEEPDELETEDFILES, true);
            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBGUID, uid);
            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBNAME, UIJobData.GetUniqueJobName());
            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_SYNCTYPE, NBSyncType.eNBSyncSynchronize);
            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_BACKUPTYPE, NBBackupType.eFileUpdateBackup);

            data.SetProperty(NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_JOBCREATEDDATE, DateTime.Now);
            this._uiJobData = new UIJobData(data, true);
        }


        /// <summary>
        /// Applies the user's choices to _uiJobData, then saves and runs the job. It stops early
        /// without saving when no source path was chosen, or when no device is selected.
        /// </summary>
        private void save()
        {
            var sPaths = new List<string>();
            var sFilters = string.Empty;
            var persAll = _fileTypes.FirstOrDefault(o => o.MyFiletype == PATHLIST_TYPE.Personal);
            // A checked parent wins: only its path is used and sFilters stays empty, so no
            // extension filter is attached.
            if ( persAll != null && persAll.IsChecked == true )
            {
                sPaths.Add(persAll.Path);
            }
            else
            {
                // Otherwise every checked child adds its folder and its extensions. For example,
                // Documents and Images checked gives two paths and "doc,…,prc,jpg,…,tiff,".
                var items = from o in _fileTypes
                            where (o.MyFiletype != PATHLIST_TYPE.Personal && o.IsChecked == true)
                            select o;
                if (items != null && items.FirstOrDefault() != null)
                {
                    foreach (var item in items.ToList())
                    {
                        sPaths.Add(item.Path);
                        sFilters += item.Filter;
                    }
                }
            }
            if (string.IsNullOrEmpty(sPaths.FirstOrDefault()))
            {
                return;
            }
            // Drops the final comma so that Split yields no empty extension.
            sFilters = sFilters.TrimEnd(',');
            if (!string.IsNullOrEmpty(sFilters))
            {
                // The engine's file filter profile is marked as an inclusion filter carrying the
                // combined extension list. It is then wrapped as collection, then BackupFilters,
                // then the job's filter collection.
                var profile = BackItUp.App.NBEngine.GetCollection(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_FILTER_FILE) as INBProfile;
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_INCLUDED, true);
                var exts = new List<string>();
                foreach (var ext in sFilters.Split(','))
                {
                    exts.Add(ext);
                }
                string[] extensions = exts.ToArray();
                string name = "MediaLibraryFilter";
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_FILTERNAME, name);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_EXTENSION_LIST, extensions);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_MODIFIED, true);
                profile.SetProperty(NB_PROFILE_PROPERTY_TYPE.NB_PROFILE_PROPERTY_STANDARDFILTERTYPE, STANDARD_FILTER_TYPE.eStandardFilterTypeNone);

                var collection = new NBCollection();
                collection.Add(profile);

                var pFilter = new BackupFilters();
                pFilter.SetCollection( NB_BACKUPFILTERS_COLLECTION_TYPE.NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE, collection );

                this._uiJobData.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_FILTERS, pFilter);

                // The COM wrappers are disposed once they have been handed to the job data.
                UtilityFunctions.DisposeCOMObject(pFilter);
                pFilter = null;

                UtilityFunctions.DisposeCOMObject(collection);
                collection = null;
            }

            if (sPaths.Count > 0)
            {
                var items = new NBCollection();
                foreach (var item in sPaths)
                {
                    items.Add(item);
                }
                this._uiJobData.Data.SetCollection(NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_SOURCEPATH, items);

                UtilityFunctions.DisposeCOMObject(items);
                items = null;
            }

            if (_selectedDevice == null)
            {
                return;
            }

            List<PathListItemWrapper> targetCollection = new List<PathListItemWrapper>();
            var pathwrapper = new PathListItemWrapper { Paths = new List<PathItemWrapper>() };

            // The target is the selected device's drive root, identified by serial number and
            // volume serial as well as drive letter.
            var pathitem = new PathItemWrapper {
                DeviceUId = this._selectedDevice.SerialNumber,
                VolumeSN = this._selectedDevice.VolumnSN,
                Name = this._selectedDevice.DeviceName,
                Path = this._selectedDevice.DriveLetter,
            };
                // Ensures a root path, for example "E:" becomes "E:\".
                if (!pathitem.Path.EndsWith("\\"))
                {
                    pathitem.Path = pathitem.Path + "\\";
                }
                // A removable drive is recorded as a USB disk and any other drive type as an
                // external unpluggable medium; the choice also sets the job's target media
                // property.
                pathitem.MediaType = this._selectedDevice.DriveType == System.IO.DriveType.Removable ? Medium_Type.USBDISK : Medium_Type.EXTERNAL_UNPLUGGABLE;
            this._uiJobData.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_TRGMEDIA, pathitem.MediaType);
            pathwrapper.Paths.Add(pathitem);

            targetCollection.Add(pathwrapper);

            // Converts the wrapper list into the engine's collection type; a null result ends save
            // before anything is saved or run.
            INBCollection destColl = NBCollectionWrapper.ConvertAll<PathListItemWrapper, IPathListItem>(targetCollection,PathListItemWrapper.Converter);
            if (null == destColl)
            {
                return;
            }
            this._uiJobData.Data.SetCollection(NBEngineLib.NB_JOBDATA_COLLECTION_TYPE.NB_JOBDATA_COLLECTION_TARGET_IPATHLISTITEM, destColl);

            UtilityFunctions.DisposeCOMObject(destColl);
            destColl = null;

            this._uiJobData.Data = this._uiJobData.Data;

            // Copies the job's sync description into the job data only when it is non-empty.
            var desc = this._uiJobData.SyncDescription;
            if (!string.IsNullOrEmpty(desc))
            {
                this._uiJobData.Data.SetProperty(NBEngineLib.NB_JOBDATA_PROPERTY_TYPE.NB_JOBDATA_PROPERTY_DESCRIPTION, desc);
            }

            this._uiJobData.Save();
            this._uiJobData.Run();
        }

        public ICommand CloseCommand
        {
            // Commands are created lazily on first access and cached in their fields.
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand<object>(OnExecCloseCmd, CanExcute)); }
        }

        /// <summary>
        /// Closing only hides the main window's mask; the parameter is ignored.
        /// </summary>
        private void OnExecCloseCmd(object parameter)
        {
            var window = Application.Current.MainWindow as MainWindow;
            if (window != null)
            {
                window.HideMask();
            }
        }

        public ICommand SelectCommand
        {
            get { return _selectCommand ?? (_selectCommand = new DelegateCommand<object>(OnExecSelectCmd, CanExcute)); }
        }

        /// <summary>
        /// Expects the clicked Button, whose DataContext is the SyncDevice it represents; any other
        /// parameter is ignored.
        /// </summary>
        private void OnExecSelectCmd(object parameter)
        {
            if (parameter == null)
            {
                return;
            }
            var button = parameter as Button;
            if (button == null)
            {
                return;
            }
            var device = button.DataContext as SyncDevice;
            if (device == null)
            {
                return;
            }
            this._selectedDevice = device;
            this.IsDeviceVisible = false;
            this.IsFilterVisible = true;
            // Raised by hand because CreatePlanTitle is computed from _selectedDevice and has no
            // setter of its own.
            this.OnPropertyChanged("CreatePlanTitle");
        }

        public ICommand CustomSyncCommand
        {
            get { return _customSyncCommand ?? (_customSyncCommand = new DelegateCommand<object>(OnExecCustomSyncCmd, CanExcute)); }
        }

        /// <summary>
        /// Closes the dialog first, then opens the sync sub-navigation page; navigation errors are
        /// logged, not rethrown.
        /// </summary>
        private void OnExecCustomSyncCmd(object parameter)
        {
            Loger.WriteLine("OnExecCustomSyncCmd");
            this.OnExecCloseCmd(null);
            try
            {
                DataManager.Instance.MainCommandsManager.OpenPageCommand.Execute(NavigationSourceType.SyncSubNavigation);
            }
            catch ( Exception ex )
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        public ICommand SyncNowCommand
        {
            get { return _syncNowCommand ?? (_syncNowCommand = new DelegateCommand<object>(OnExecSyncNowCmd, CanExcute)); }
        }

        /// <summary>
        /// Does nothing until a device is selected. The order is save and run the job, close the
        /// dialog, then navigate.
        /// </summary>
        private void OnExecSyncNowCmd(object parameter)
        {
            if ( this._selectedDevice == null )
            {
                return;
            }
            this.save();
            this.OnExecCloseCmd(null);
            try
            {
                var main = ((Application)EllemexApplication.Current).MainWindow as MainWindow;
                var ctx = main.DataContext as MainWindowViewModel;

                var items = ctx.NavigationService.NavigationSteps;
                // Clears every navigation step except the home page, so the history reads home
                // then the sync page after the navigate below.
                var removeds = from o in items
                    where o.SourceUri != "Dalvetia.Dashboard.HomePage"
                    select o;
                if ( removeds != null )
                {
                    // Materialized with ToList so that items can be removed without changing the
                    // sequence being enumerated.
                    foreach ( var rmvd in removeds.ToList() )
                    {
                        items.Remove(rmvd);
                    }
                }

                ICommand navCmd = ctx.NavigateCommand;
                navCmd.Execute("Dalvetia.Dashboard.SyncPage");
            }
            catch ( Exception ex )
            {
                Loger.WriteLine(ex.ToString());
            }
        }
    }
}
