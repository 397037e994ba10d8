/*
 * Backs a NAS device's management panel and drives video thumbnail generation for the matching
 * entry in DeviceManager.DeviceListView, which it finds by serial number. The generate command
 * starts a background thread that scans every partition root for video files into thumbnailsList,
 * then creates one thumbnail per file. That thread sends the percent, the minutes left and the
 * summary text to bound properties through the UI dispatcher. When the panel is built while a run
 * is already marked as in progress, a polling thread instead copies the device entry's percent
 * once a second. The device entry's IsGettingThumbmail, ThumbmailPercent, SucceedCount and
 * FailCount are the state shared by the scan, the poll and cancel; cancel sets SucceedCount to -1,
 * which stops the poller.
 */
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Ellemex.Framework.Wpf;
using Dalvetia.Dashboard.Common;
using Dalvetia.Dashboard.Devices;
using Dalvetia.Dashboard.FileExplorer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities;
using Log = Utilities.Log;

namespace Dalvetia.Dashboard.DeviceSettings
{
    /// <summary>
    /// Implements IManagePanelData only in part: the drive-test, failed-info and power-state
    /// members throw NotSupportedException.
    /// </summary>
    public class NasManagePanelData : ModelBase, IManagePanelData
    {

        /// <summary>
        /// Info panel that RefreshInfoData refreshes while IsDisplayInfo is true.
        /// </summary>
        private NasInfoPanelData _data;
        /// <summary>
        /// Setting entry whose DriveLetter is rewritten by RefreshInfoData.
        /// </summary>
        private DeviceSettingInfo info;
        /// <summary>
        /// _m_thread runs the scan-and-generate worker and _update_thread runs the poller; both are
        /// kept so that cancel can abort whichever has been started.
        /// </summary>
        private System.Threading.Thread _m_thread;
        private System.Threading.Thread _update_thread;
        private bool _isDriveTesting = false;
        public bool _isShowProgress = false;
        public bool _isShowDetail = false;
        private int _thumbnailsPercent = 0;

        /// <summary>
        /// Progress from 0 to 100 bound to the UI; the workers set it on the dispatcher and keep it
        /// equal to device.ThumbmailPercent.
        /// </summary>
        public int ThumbnailsPercent
        {
            get { return _thumbnailsPercent; }
            set
            {
                _thumbnailsPercent = value;
                OnPropertyChanged("ThumbnailsPercent");
            }
        }

        private string _thumbnailsTime = "0";
        /// <summary>
        /// Minutes-left estimate as text; setting it also raises ThumbnailsDescription, which is
        /// built from it.
        /// </summary>
        public string ThumbnailsTime
        {
            get { return _thumbnailsTime; }
            set
            {
                _thumbnailsTime = value;
                OnPropertyChanged("ThumbnailsTime");
                OnPropertyChanged("ThumbnailsDescription");
            }
        }

        private string _thumbnailsDescription = string.Empty;
        public string ThumbnailsDescription
        {
            get
            {
                // Rebuilt from the resource format and ThumbnailsTime on every read, so a value
                // passed to the setter is replaced the next time the getter runs.
                _thumbnailsDescription = string.Format(UtilityFunctions.LoadString("IDS_VIDEOTHUMBNAILS_GENERATING_DESC"), ThumbnailsTime);
                return _thumbnailsDescription;
            }
            set
            {
                _thumbnailsDescription = value;
                OnPropertyChanged("ThumbnailsDescription");
            }
        }

        /// <summary>
        /// Key used to look up this panel's device entry in DeviceManager.DeviceListView; each
        /// worker looks it up again on its own thread.
        /// </summary>
        private string serialnumber;

        public bool _isShowButton = true;
        /// <summary>
        /// The three IsShow flags choose between the button, progress and detail views; every path
        /// below sets all three together.
        /// </summary>
        public bool IsShowButton
        {
            get { return _isShowButton; }
            set
            {
                _isShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }

        public bool IsShowProgress
        {
            get { return _isShowProgress; }
            set
            {
                _isShowProgress = value;
                OnPropertyChanged("IsShowProgress");
            }
        }

        public bool IsShowDetail
        {
            get { return _isShowDetail; }
            set
            {
                _isShowDetail = value;
                OnPropertyChanged("IsShowDetail");
            }
        }

        private string _thumbnailsDetail = string.Empty;
        /// <summary>
        /// Summary text of succeeded and total counts, set when a run reaches 100.
        /// </summary>
        public string ThumbnailsDetail
        {
            get { return _thumbnailsDetail; }
            set
            {
                _thumbnailsDetail = value;
                OnPropertyChanged("ThumbnailsDetail");
            }
        }

        public bool IsCanDoThumbnail
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                // Returns false only for Windows NT version 5.1; every other platform or version
                // allows thumbnails.
                if (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private List<string> _thumbnailsFailedList = new List<string>();
        /// <summary>
        /// Failure reasons are appended when a run completes; nothing in this class clears the
        /// list, so entries from earlier runs remain.
        /// </summary>
        public List<string> ThumbnailsFailedList
        {
            get { return _thumbnailsFailedList; }
            set
            {
                _thumbnailsFailedList = value;
                OnPropertyChanged("ThumbnailsFailedList");
            }
        }

        /// <summary>
        /// Detail window opened by SeeDetailCommand and closed by CloseThumbnailsPageCmd; it is
        /// null until that window has been opened once.
        /// </summary>
        private Window owner;

        private ICommand _getThumbnailsCmd;
        private ICommand _cancelThumbnailsCommand;
        private ICommand _seeDetailCommand;
        private ICommand _closeThumbnailsPageCmd;

        /// <summary>
        /// Each command is created on first read and then cached, so bindings always receive the
        /// same instance.
        /// </summary>
        public ICommand GetThumbnailsCmd
        {
            get
            {
                if (_getThumbnailsCmd == null)
                {
                    _getThumbnailsCmd = new DelegateCommand<object>(OnGetThumbnailsCmd, CanExcute);
                }
                return _getThumbnailsCmd;
            }
        }

        public ICommand CancelThumbnailsCommand
        {
            get
            {
                if (_cancelThumbnailsCommand == null)
                {
                    _cancelThumbnailsCommand = new DelegateCommand<object>(OnCancelThumbnailsCommand, CanExcute);
                }
                return _cancelThumbnailsCommand;
            }
        }

        public ICommand SeeDetailCommand
        {
            get
            {
                if (_seeDetailCommand == null)
                {
                    _seeDetailCommand = new DelegateCommand<object>(OnSeeDetailCommand, CanExcute);
                }
                return _seeDetailCommand;
            }
        }

        public ICommand CloseThumbnailsPageCmd
        {
            get
            {
                if (_closeThumbnailsPageCmd == null)
                {
                    _closeThumbnailsPageCmd = new DelegateCommand<object>(OnCloseThumbnailsPageCmd, CanExcute);
                }
                return _closeThumbnailsPageCmd;
            }
        }

        /// <summary>
        /// Always true, so all four commands are always enabled.
        /// </summary>
        protected bool CanExcute(object parameter)
        {
            return true;
        }





        #region IManagePanelData

        public void ClickTestFaildInfo()
        {
            throw new NotSupportedException();
        }

        public void DriveTest(bool bFromInit)
        {
            throw new NotSupportedException();
        }

        public void ResetPowerState()
        {
            throw new NotSupportedException();
        }

        public void RefreshInfoData(NasDeviceInfo deviceInfo)
        {
            // The info panel is refreshed only while IsDisplayInfo is true, which at construction
            // reflects the NAS sign-in state.
            if (_data != null && IsDisplayInfo)
            {
                _data.RefreshData();
            }

            if (info != null && deviceInfo != null)
            {
                // Joins the drive letter of each mapped path with spaces; for example, letters X
                // and Y give "X Y", and an empty MapPaths gives an empty string.
                info.DriveLetter = string.Join(" ", deviceInfo.MapPaths.Select(o => o.DriverLetter).ToArray());
            }
        }
        #endregion


        public NasManagePanelData(DeviceSettingInfo settingInfo, NasInfoPanelData infodata)
        {
            _nasDeviceInfo = NasInfoHelper.GetNasByID(settingInfo.UniqueId);
            IsDisplayInfo = _nasDeviceInfo.IsSignIn;

            LargeImage = settingInfo.LargeImage;
            _productLabel = settingInfo.ProductLabel;
            _data = infodata;
            info = settingInfo;
            // Kept so that later lookups of the device entry can match on serial number.
            serialnumber = settingInfo.SerialNumber;

            #region 视频缩略图
            // A run that is already marked as in progress is followed by the polling thread rather
            // than started again.
            if (settingInfo.IsGettingThumbmail == true)
            {
                GetThumbnails(false);
            }
            #endregion
        }

        public string LargeImage { get; set; }
        public bool IsDisplayInfo
        {
            get { return _isDisplayInfo; }
            set
            {
                if (_isDisplayInfo != value)
                {
                    _isDisplayInfo = value;
                    OnPropertyChanged("IsDisplayInfo");
                }
            }
        }

        private bool _isDisplayInfo;
        private NasDeviceInfo _nasDeviceInfo;
        private string _productLabel = string.Empty;

        public NasDeviceInfo NasDeviceInfo
        {
            get { return _nasDeviceInfo; }
        }

        public string GotoNasManage
        {
            get
            {
                // Any failure while loading or formatting the resource, such as a placeholder
                // mismatch, yields an empty label.
                try
                {
                    string source = UtilityFunctions.LoadString("IDS_NAS_GOTONAS");
                    return string.Format(source, _productLabel);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        private string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }






        /// <summary>
        /// The button always starts a fresh scan-and-generate run rather than the poller.
        /// </summary>
        private void OnGetThumbnailsCmd(object parameter)
        {
            GetThumbnails(true);
        }

        /// <summary>
        /// Switches the panel to the progress view, then starts a background thread only if the
        /// device entry still has partition roots. An argument of true starts
        /// GetThumbnails_Progress and false starts GetThumbnails_Average poller
        /// GetThumbnails_Already. Because both are background threads, they do not keep the process
        /// alive on exit.
        /// </summary>
        public void GetThumbnails(bool bFromInit)
        {
            try
            {
                Log.Loger.WriteLine("******************** GetThumbnails");
                IsShowButton = false;
                IsShowDetail = false;
                IsShowProgress = true;

                //videothumbnails    
                //定向查询
                var device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                // With no device entry or no partition roots, the panel shows the detail view
                // instead of the button, and no thread starts.
                if (device == null || device.PartitionsRootPath == null)
                {
                    Log.Loger.WriteLine("******************** GetThumbnails no partition");
                    IsShowButton = false;
                    IsShowDetail = true;
                    IsShowProgress = false;
                    return;
                }

                if (bFromInit == true)
                {
                    _m_thread = new System.Threading.Thread(GetThumbnails_Progress);
                    _m_thread.IsBackground = true;
                    _m_thread.Start();
                }
                else
                {
                    _update_thread = new System.Threading.Thread(GetThumbnails_Already);
                    _update_thread.IsBackground = true;
                    _update_thread.Start();
                }
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine(ex.ToString());
            }

        }

        /// <summary>
        /// Result of the scan, shared across methods: GetThumbnails_Progress clears it,
        /// GetThumbnailsList appends full paths to it, and the generation loop reads it.
        /// </summary>
        public List<string> thumbnailsList = new List<string>();
        /// <summary>
        /// Depth-first walk: the files of a directory are checked first, then each subdirectory
        /// that passes CommonProvider.CheckFileAttributes is walked. It stops early and restores
        /// the button view when the device entry is gone or cancel has cleared IsGettingThumbmail.
        /// </summary>
        public void GetThumbnailsList(string path, List<string> extensions)
        {
            Log.Loger.WriteLine("******************** GetThumbnailsList");
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    Log.Loger.WriteLine("******************** GetThumbnailsList, path null: {0}", path);
                    return;
                }

                var device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                if (device == null || device.IsGettingThumbmail == false)
                {
                    Log.Loger.WriteLine("******************** GetThumbnailsList, device == null || device.IsGettingThumbmail == false");
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    return;
                }

                // A path that is not a directory is treated as a single file and added only if it
                // exists and has a video extension.
                if (Directory.Exists(path) == false)
                {
                    if (File.Exists(path) && IsVedioFile(path, extensions) == true)
                    {
                        thumbnailsList.Add(path);
                    }
                    return;
                }

                System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(path);
                IEnumerable<System.IO.FileInfo> fileList = directoryInfo.EnumerateFiles();

                if (fileList != null)
                {
                    foreach (System.IO.FileInfo fileInfo in fileList)
                    {
                        // An error on one file is logged, and the walk continues with the next
                        // file.
                        try
                        {
                            // Checked for each file so that a cancel ends a long scan quickly.
                            if (device == null || device.IsGettingThumbmail == false)
                            {
                                IsShowButton = true;
                                IsShowDetail = false;
                                IsShowProgress = false;
                                return;
                            }

                            if (IsVedioFile(fileInfo.FullName, extensions) == true)
                            {

                                thumbnailsList.Add(fileInfo.FullName);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Loger.WriteLine(ex.Message);

                        }

                    }
                }

                // A failure while enumerating files or subdirectories reaches the outer catch,
                // which logs it and skips the rest of this subtree.
                IEnumerable<string> dirList = Directory.EnumerateDirectories(path).Where(o => CommonProvider.CheckFileAttributes(o) == true);
                foreach (string i in dirList)
                {
                    GetThumbnailsList(i, extensions);
                }
            }
            catch (Exception ex)
            {
                Log.Loger.WriteLine("******************** GetThumbnailsList ex: {0}", ex.Message);
            }
        }



















        /// <summary>
        /// Scan-then-generate worker. Percent goes 1 while scanning, 2 once the list is built, then
        /// 2 plus the completed share of the remaining 98, reaching 100 when every listed file has
        /// been processed, or at once when none was found.
        /// </summary>
        public void GetThumbnails_Progress()
        {
            Log.Loger.WriteLine("******************** GetThumbnails_Progress");
            // Starts from an empty list so that files from an earlier run are not processed again.
            thumbnailsList.Clear();

            //定向查询     
            var device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);

            // The device entry is looked up again on this thread; on failure the button view is
            // restored, unlike the guard in GetThumbnails.
            if (device == null || device.PartitionsRootPath == null)
            {
                Log.Loger.WriteLine("******************** GetThumbnails_Progress no partition");
                IsShowButton = true;
                IsShowDetail = false;
                IsShowProgress = false;
                return;
            }
            var _devicePath = device.PartitionsRootPath;
            // Marks the run as active and resets the shared counters that the poller and cancel
            // read.
            device.IsGettingThumbmail = true;
            device.ThumbmailPercent = 0;
            device.SucceedCount = 0;
            device.FailCount = 0;

            List<string> list = new List<string>();
            // Comma-separated extensions; the trailing comma is trimmed before splitting so that
            // no empty entry is added. The entries are lowercase because IsVedioFile lowercases
            // the suffix before comparing.
            string str_extension = "asf,avi,dat,divx,flv,ifo,iso,m2ts,mkv,mov,m4v,mp4,mpeg,mpg,mts,rm,rmvb,sami,smi,srt,sub,tp,trp,ts,vob,wmv,xvid,";
            str_extension = str_extension.TrimEnd(',');
            var array_extension = str_extension.Split(',');
            foreach (string i in array_extension)
            {
                list.Add(i);
            }

            foreach (string rootPath in _devicePath)
            {
                // Cancel clears IsGettingThumbmail, and this check runs before each partition root
                // is scanned.
                if (device.IsGettingThumbmail == false)
                {
                    Log.Loger.WriteLine("******************** GetThumbnails_Progress canceled");
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    device.ThumbmailPercent = 0;
                    return;
                }

                // Missing or empty roots are skipped without ending the run.
                if (string.IsNullOrEmpty(rootPath) || Directory.Exists(rootPath) == false)
                {
                    Log.Loger.WriteLine("******************** GetThumbnails_Progress path not exist {0}", rootPath);
                    continue;
                }

                #region 1
                // UI-bound properties are set through Invoke because this method runs on a worker
                // thread.
                Invoke(() =>
                {
                    ThumbnailsPercent = device.ThumbmailPercent = 1;
                    ThumbnailsTime = "60";
                });
                #endregion

                GetThumbnailsList(rootPath, list);
            }
            Log.Loger.WriteLine("******************** GetThumbnails_Progress continue");

            #region 2
            Invoke(() =>
            {
                ThumbnailsPercent = device.ThumbmailPercent = 2;
                ThumbnailsTime = "60";
            });
            #endregion

            #region begin vedio thumbnails
            int completecount = 0;
            int successdcount = 0;
            int fail_unknowcount = 0;
            int fail_FileNotExistcount = 0;

            // When no video was found, the run ends at once: the device percent is set to 100 and
            // the summary shows 0 of 0, with both failure counters still at 0.
            if (thumbnailsList.Count <= 0)
            {
                IsShowButton = false;
                IsShowDetail = true;
                IsShowProgress = false;
                device.IsGettingThumbmail = false;
                ThumbnailsDetail = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), successdcount.ToString(), thumbnailsList.Count.ToString());
                device.SucceedCount = successdcount;
                device.FailCount = thumbnailsList.Count - successdcount;
                device.ThumbmailPercent = 100;
                if (fail_unknowcount != 0)
                {
                    string fail_unknowcountdesc = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_unknowcount.ToString());
                    ThumbnailsFailedList.Add(fail_unknowcountdesc);
                }
                if (fail_FileNotExistcount != 0)
                {
                    string fail_FileNotExistcountdesc = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_FileNotExistcount.ToString());
                    ThumbnailsFailedList.Add(fail_FileNotExistcountdesc);
                }
                return;
            }

            // Each file's duration runs from BeginTime to the UI update, and that single duration
            // drives the estimate for all remaining files.
            foreach (string i in thumbnailsList)
            {
                DateTime BeginTime = DateTime.Now;
                if (string.IsNullOrEmpty(i) == false)
                {
                    // Cancel is checked before each thumbnail is created.
                    if (device.IsGettingThumbmail == false)
                    {
                        IsShowButton = true;
                        IsShowDetail = false;
                        IsShowProgress = false;
                        return;
                    }

                    // Each result increments at most one counter: success, FailToCreate or
                    // FileNotExist; any other reason counts only toward completecount.
                    ThumbnailFailedReason result = DashboardUtilityFunctions.CreateVideoThumbnail(i, "");
                    completecount++;
                    if (result == ThumbnailFailedReason.None)
                    {
                        successdcount++;
                    }
                    else if (result == ThumbnailFailedReason.FailToCreate)
                    {
                        fail_unknowcount++;
                    }
                    else if (result == ThumbnailFailedReason.FileNotExist)
                    {
                        fail_FileNotExistcount++;
                    }

                    #region 3
                    // Invoke is synchronous, so the lambda reads the counters for this file before
                    // the loop moves on.
                    Invoke(() =>
                    {
                        IsShowButton = false;
                        IsShowDetail = false;
                        IsShowProgress = true;
                        // Uses integer division; for example, 3 of 7 done gives 2 + 294 / 7 = 44,
                        // and the last file always gives 2 + 98 = 100.
                        ThumbnailsPercent = device.ThumbmailPercent = 2 + completecount * 98 / thumbnailsList.Count;

                        DateTime EndTime = DateTime.Now;
                        double times_new = (EndTime - BeginTime).TotalMilliseconds;
                        // Files left multiplied by this file's duration; for example, 4 files left
                        // at 40000 ms is 160000 ms, or 2.67 minutes, plus 0.5 gives 3.17, which
                        // Convert.ToInt64 rounds to 3.
                        var left_times = (thumbnailsList.Count - completecount) * times_new;
                        double last = left_times / 60000.0;
                        long result_last = Convert.ToInt64(last + 0.5);
                        result_last = (result_last < 1 && result_last > 0) ? 1 : result_last;
                        // Zero minutes is shown as 1 while work remains; on completion the value
                        // is reset to "0" below.
                        if (result_last == 0)
                        {
                            result_last = 1;
                        }

                        ThumbnailsTime = result_last.ToString();


                        // Reached only after the last file. It publishes the summary and writes
                        // the totals to the device entry so that a polling panel can show them.
                        if (ThumbnailsPercent == 100)
                        {
                            ThumbnailsTime = "0";
                            device.IsGettingThumbmail = false;
                            IsShowProgress = false;
                            IsShowButton = false;
                            IsShowDetail = true;
                            ThumbnailsDetail = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), successdcount.ToString(), thumbnailsList.Count.ToString());
                            device.SucceedCount = successdcount;
                            device.FailCount = thumbnailsList.Count - successdcount;
                            if (fail_unknowcount != 0)
                            {
                                string fail_unknowcountdesc = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_unknowcount.ToString());
                                ThumbnailsFailedList.Add(fail_unknowcountdesc);
                            }
                            if (fail_FileNotExistcount != 0)
                            {
                                string fail_FileNotExistcountdesc = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_FAILEDREASON_UNKNOWN"), fail_FileNotExistcount.ToString());
                                ThumbnailsFailedList.Add(fail_FileNotExistcountdesc);
                            }
                        }
                    });
                    #endregion
                }
            }
            // Reports the success count, keyed by serial number, only when the loop finishes
            // without being cancelled.
            UserDataCollection.NewUserDataHelper.Instance.Thumbnail(serialnumber, successdcount);
            #endregion

        }

        /// <summary>
        /// Polls the device entry once a second and copies its percent to this panel on the UI
        /// thread. It returns when the percent reaches 100, after showing the summary built from
        /// SucceedCount and FailCount. It also returns when cancel has cleared IsGettingThumbmail
        /// and set SucceedCount to -1.
        /// </summary>
        public void GetThumbnails_Already()
        {
            var device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
            if (device == null || device.PartitionsRootPath == null)
            {
                IsShowButton = true;
                IsShowDetail = false;
                IsShowProgress = false;
                return;
            }

            while (true)
            {
                // Only cancel sets SucceedCount to -1, so a cleared flag alone does not end the
                // loop; a completed run ends through the percent check below.
                if (device.IsGettingThumbmail == false && device.SucceedCount == -1)
                {
                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                    return;
                }

                Invoke(() =>
                {
                    #region begin vedio thumbnails
                    ThumbnailsPercent = device.ThumbmailPercent;
                    if (ThumbnailsPercent == 100)
                    {
                        device.IsGettingThumbmail = false;
                        IsShowProgress = false;
                        IsShowButton = false;
                        IsShowDetail = true;
                        // The total is rebuilt from the two counters; for example, 5 succeeded and
                        // 2 failed shows 5 of 7.
                        ThumbnailsDetail = string.Format(UtilityFunctions.LoadString("IDS_THUMBNAILS_SUCCEED_COUNT"), device.SucceedCount.ToString(), (device.SucceedCount + device.FailCount).ToString());
                    }
                    #endregion
                });

                // Read again after Invoke returns, so the loop ends on the same pass that
                // displayed 100.
                if (device.ThumbmailPercent == 100)
                {
                    return;
                }
                // One-second polling interval.
                System.Threading.Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// Aborts any worker this panel has started, then resets the shared device entry.
        /// SucceedCount of -1 tells GetThumbnails_Already that the run was cancelled. Exceptions
        /// are swallowed, and one thrown before the reset skips the reset.
        /// </summary>
        private void OnCancelThumbnailsCommand(object parameter)
        {
            try
            {
                if (_m_thread != null)
                {
                    _m_thread.Abort();
                }

                if (_update_thread != null)
                {
                    _update_thread.Abort();
                }
                var device = DeviceManager.DeviceListView.FirstOrDefault(o => o.SerialNumber == serialnumber);
                if (device != null)
                {
                    device.IsGettingThumbmail = false;
                    device.SucceedCount = -1;
                    device.FailCount = 0;
                    device.ThumbmailPercent = 0;

                    IsShowButton = true;
                    IsShowDetail = false;
                    IsShowProgress = false;
                }
            }
            catch (Exception)
            {

            }
        }

        private void OnSeeDetailCommand(object parameter)
        {
            Window window;
            // Opens a modal window owned by the main window and passes it this object; the field
            // keeps the window so that CloseThumbnailsPageCmd can close it.
            window = new ThumbnailsDetailPage(this);
            owner = window;
            owner.Owner = ((Application)EllemexApplication.Current).MainWindow;
            window.ShowDialog();
        }

        private void OnCloseThumbnailsPageCmd(object parameter)
        {
            // Closes the detail window opened by SeeDetailCommand; owner is null if that window
            // has never been opened.
            owner.Close();
        }


        /// <summary>
        /// Runs the action synchronously on the application dispatcher, blocking the calling worker
        /// until the action finishes.
        /// </summary>
        private void Invoke(Action a)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(a);
        }

        /// <summary>
        /// Takes the text after the last dot, lowercases it and matches it exactly against the
        /// list; for example, "movie.MKV" gives "mkv". A name with no dot, or a dot only at index
        /// 0, gives false. The dot may sit in a folder name: C:\v.d\file yields "d\file", which
        /// matches nothing.
        /// </summary>
        private bool IsVedioFile(string fileName, List<string> extensions)
        {
            int index = fileName.LastIndexOf('.');
            if (index <= 0)
            {
                return false;
            }

            var suffix = fileName.Substring(index + 1);
            suffix = suffix.ToLower();

            foreach (var ext in extensions)
            {
                if (ext == suffix)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
