/*
 * Holds one backup for the restore UI as a bindable model. Most setters store the value and raise
 * PropertyChanged with the property's name. ActiveFilePath, BackupPassword, OnlinePassword,
 * NBFtpSourceProfile and the auto-properties store their value without raising anything. Setting
 * IsFileBackup also sets the drive and files radio flags to opposite values. Assign copies another
 * instance into this one, and ValidateTargetPath decides whether ActiveFilePath is an acceptable
 * location. Dispose releases the COM collection held in RestoreTargetPaths. BackupPatchInfo
 * derives an amended target folder from a BackupInfo's paths.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BackItUp.Common;
using System;
using System.ComponentModel;
using NBEngineLib;
using Utilities;

namespace BackItUp.Restore.Models
{
    public class BackupInfo : INotifyPropertyChanged
    {
        private string backupName = null;
        private DateTime backupDate;
        private long backupSize;
        private string targetLocation;
        private string activeFilePath;
        private string isBackupAccessible;
        private string isBackupSplitted;
        private string password;
        private string passwordHint;
        private string subscriptionID;
        private string onlinePassword;
        private bool _isPasswordVisible = false;
        private Visibility isOpenButtonVisible;
        /// <summary>
        /// The drive combo box, the local-backup panel and both delete and remove buttons start
        /// Visible. The remaining Visibility fields start at the enum's default value.
        /// </summary>
        private Visibility isDriveComboBoxVisible = Visibility.Visible;
        private Visibility isLocalBackupVisible = Visibility.Visible;
        private Visibility isOnlineBackupVisible;
        private INBProfile nbFtpSourceProfile = null;
        private string _jobName = string.Empty;
        private string backupNameWithDateTime;
        private Visibility isDeleteButtonVisible = Visibility.Visible;
        private Visibility isRemoveButtonVisible = Visibility.Visible;
        private bool _isDriveLimited = false;
        private bool _isFileLimited = false;
        private bool _isFileBackup = false;
        private bool isDriveRadioChecked;
        private bool isFilesRadioChecked = false;
        /// <summary>
        /// Assign does not copy this control reference, so a copied instance keeps its own password
        /// box.
        /// </summary>
        public PasswordBox BackupPasswordBox { get; set; }
        public string JobGUID { get; set; }

        public string BackupGUID { get; set; }

        public string BackupParentGUID { get; set; }

        /// <summary>
        /// PropertyChanged for IsFileBackup fires only on a real change. The two radio flags are
        /// reassigned on every set, and their own setters fire only if their value actually
        /// changes. Setting true gives IsDriveRadioChecked false and IsFilesRadioChecked true.
        /// </summary>
        public bool IsFileBackup 
        {
            get
            {
                return _isFileBackup;
            }
            set
            {
                if (_isFileBackup != value)
                {
                    _isFileBackup = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFileBackup"));
                }
                // use other to set.
                IsDriveRadioChecked = !_isFileBackup;
                IsFilesRadioChecked = _isFileBackup;
            }
        }

        public bool IsRadioFileRestoreVisible { get; set; }

        public bool IsLocalBackup { get; set; }

        public string NdaPath { get; set; }

        public bool IsIncrementalBackup { get; set; }

        public bool IsDifferentialBackup { get; set; }

        public bool IsUpdateBackup { get; set; }

        public Visibility IsDriveComboBoxVisible
        {
            get { return isDriveComboBoxVisible; }
            set
            {
                isDriveComboBoxVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDriveComboBoxVisible"));
            }
        }

        /// <summary>
        /// Setting this directly changes neither IsFileBackup nor IsFilesRadioChecked, so the two
        /// flags can disagree until IsFileBackup is set again.
        /// </summary>
        public bool IsDriveRadioChecked
        {
            get { return isDriveRadioChecked; }
            set
            {
                if (value != isDriveRadioChecked)
                {
                    isDriveRadioChecked = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsDriveRadioChecked"));
                }
            }
        }

        public bool IsFilesRadioChecked
        {
            get { return isFilesRadioChecked; }
            set
            {
                if (value != isFilesRadioChecked)
                {
                    isFilesRadioChecked = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsFilesRadioChecked"));
                }
            }
        }

        /// <summary>
        /// Starts from the system icon font size read when the object is created. Assign does not
        /// copy it.
        /// </summary>
        private double tbFontSize = System.Windows.SystemFonts.IconFontSize;
        public double TbFontSize 
        {
            get
            {
                return tbFontSize;
            }
            set
            {
                if (value != tbFontSize)
                {
                    tbFontSize = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("TbFontSize"));
                }
            }

        }

        public Visibility IsOpenButtonVisible
        {
            get
            {
                return isOpenButtonVisible;
            }
            set
            {
                isOpenButtonVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOpenButtonVisible"));
            }
        }
        public bool IsPasswordVisible
        {
            get { return _isPasswordVisible; }
            set
            {
                _isPasswordVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsPasswordVisible"));
            }
        }

        public string JobName
        {
            get { return _jobName; }
            set
            {
                _jobName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("JobName"));
            }
        }

        public string BackupName
        {
            get { return backupName; }
            set
            {
                backupName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupName"));
            }
        }

        public string BackupNameWithDateTime
        {
            get { return backupNameWithDateTime; }
            set
            {
                backupNameWithDateTime = value;
                if(PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupNameWithDateTime"));
            }
        }

        public string PasswordHint
        {
            get { return passwordHint; }
            set
            {
                passwordHint = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PasswordHint"));
            }
        }

        public DateTime BackupDate
        {
            get { return backupDate; }
            set
            {
                backupDate = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupDate"));
            }
        }

        public long BackupSize
        {
            get { return backupSize; }
            set
            {
                backupSize = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BackupSize"));
            }
        }

        public string TargetLocation
        {
            get { return targetLocation; }
            set
            {
                targetLocation = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TargetLocation"));
            }
        }

        /// <summary>
        /// This setter raises no notification. ValidateTargetPath and
        /// BackupPatchInfo.InitBackupPatchInfo both read this path.
        /// </summary>
        public string ActiveFilePath
        {
            get { return activeFilePath; }
            set { activeFilePath = value; }
        }

        public string IsBackupAccessible
        {
            get { return isBackupAccessible; }
            set
            {
                isBackupAccessible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBackupAccessible"));
            }
        }

        public string IsBackupSplitted
        {
            get { return isBackupSplitted; }
            set
            {
                isBackupSplitted = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsBackupSplitted"));
            }
        }

        /// <summary>
        /// This setter raises no notification. Assign writes the backing field twice: once through
        /// this property and once directly.
        /// </summary>
        public string BackupPassword
        {
            get { return password; }
            set { password = value; }
        }
        public string SubscriptionID
        {
            get { return subscriptionID; }
            set
            {
                subscriptionID = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SubscriptionID"));
            }
        }

        public string OnlinePassword
        {
            get { return onlinePassword; }
            set { onlinePassword = value; }
        }

        public Visibility IsLocalBackupVisible
        {
            get
            {
                return isLocalBackupVisible;
            }
            set
            {
                isLocalBackupVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsLocalBackupVisible"));
            }
        }

        public Visibility IsOnlineBackupVisible
        {
            get
            {
                return isOnlineBackupVisible;
            }
            set
            {
                isOnlineBackupVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOnlineBackupVisible"));
            }
        }

        /// <summary>
        /// Holds only a reference. Assign shares that same profile object between the two
        /// instances.
        /// </summary>
        public INBProfile NBFtpSourceProfile
        {
            get { return nbFtpSourceProfile; }
            set { nbFtpSourceProfile = value; }
        }

        public string RestoreTargetPath { get; set; }

        public Visibility IsDeleteButtonVisible
        {
            get
            {
                return isDeleteButtonVisible;
            }
            set
            {
                isDeleteButtonVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteButtonVisible"));
            }
        }

        public Visibility IsRemoveButtonVisible
        {
            get
            {
                return isRemoveButtonVisible;
            }
            set
            {
                isRemoveButtonVisible = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsRemoveButtonVisible"));
            }
        }
        public bool IsArchiveBackup { get; set; }
        /// <summary>
        /// Assign copies this reference, so two instances can hold the same COM collection.
        /// Disposing either one passes that shared collection to UtilityFunctions.DisposeCOMObject.
        /// </summary>
        public INBCollection RestoreTargetPaths { get; set; }

        public bool IsDriveLimited
        {
            get { return _isDriveLimited; }
            set
            {
                _isDriveLimited = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDriveLimited"));
            }
        }

        public bool IsFileLimited
        {
            get { return _isFileLimited; }
            set
            {
                _isFileLimited = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsFileLimited"));
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null rhs leaves this object unchanged. BackupPasswordBox and TbFontSize are not
        /// copied. The radio flags come only from rhs.IsFileBackup, not from rhs's own flags.
        /// Setters without a change check raise PropertyChanged even when the copied value equals
        /// the current one.
        /// </summary>
        public void Assign(BackupInfo rhs)
        {
            // Setters that notify report to this object's current handlers up to the
            // PropertyChanged copy. Setters after that line report to the handlers taken from rhs
            // only when this object had no handlers of its own.
            if (rhs == null) return;
            ActiveFilePath = rhs.ActiveFilePath;
            BackupDate = rhs.BackupDate;
            BackupGUID = rhs.BackupGUID;
            BackupName = rhs.BackupName;
            JobName = rhs.JobName;
            BackupParentGUID = rhs.BackupParentGUID;
            BackupPassword = rhs.BackupPassword;
            BackupSize = rhs.BackupSize;
            IsBackupAccessible = rhs.IsBackupAccessible;
            IsBackupSplitted = rhs.IsBackupSplitted;
            IsDriveComboBoxVisible = rhs.IsDriveComboBoxVisible;
            // Also resets both radio flags from rhs.IsFileBackup, as its setter does on every
            // assignment.
            IsFileBackup = rhs.IsFileBackup;
            IsFileLimited = rhs.IsFileLimited;
            IsDriveLimited = rhs.IsDriveLimited;
            IsRadioFileRestoreVisible = rhs.IsRadioFileRestoreVisible;
            IsIncrementalBackup = rhs.IsIncrementalBackup;
            IsDifferentialBackup = rhs.IsDifferentialBackup;
            IsUpdateBackup = rhs.IsUpdateBackup;
            IsLocalBackup = rhs.IsLocalBackup;
            IsLocalBackupVisible = rhs.IsLocalBackupVisible;
            IsOnlineBackupVisible = rhs.IsOnlineBackupVisible;
            IsOpenButtonVisible = rhs.IsOpenButtonVisible;
            IsPasswordVisible = rhs.IsPasswordVisible;
            NBFtpSourceProfile = rhs.NBFtpSourceProfile;
            OnlinePassword = rhs.OnlinePassword;
            password = rhs.password;
            PasswordHint = rhs.PasswordHint;
            // Copies the delegate as it stands now, because delegates are immutable. Handlers
            // added to or removed from rhs afterwards do not reach this object.
            if (PropertyChanged == null)
                PropertyChanged = rhs.PropertyChanged;
            RestoreTargetPath = rhs.RestoreTargetPath;
            SubscriptionID = rhs.SubscriptionID;
            TargetLocation = rhs.TargetLocation;
            BackupNameWithDateTime = rhs.BackupNameWithDateTime;
            JobGUID = rhs.JobGUID;
            IsDeleteButtonVisible = rhs.IsDeleteButtonVisible;
            IsRemoveButtonVisible = rhs.IsRemoveButtonVisible;
            IsArchiveBackup = rhs.IsArchiveBackup;
            RestoreTargetPaths = rhs.RestoreTargetPaths;
        }
        /// <summary>
        /// Compares currentPath with ordinal, case-sensitive Equals, first against each entry of
        /// the COM collection and then against RestoreTargetPath. An entry that isn't a string
        /// becomes null and never matches. "D:\Backups" does not match "d:\backups" or
        /// "D:\Backups\". currentPath must not be null.
        /// </summary>
        private bool IsValidTarget(string currentPath)
        {
            if (RestoreTargetPaths != null)
            {
                ulong i = 0;
                // The index is a ulong so it can be passed to At and compared with GetCount on
                // each pass.
                for (i = 0; i < RestoreTargetPaths.GetCount(); i++)
                {
                    string path = RestoreTargetPaths.At(i) as string;
                    if (currentPath.Equals(path))
                        return true;
                }
            }
            return currentPath.Equals(RestoreTargetPath);
        }
        /// <summary>
        /// Returns true when ActiveFilePath is null or empty, or when it starts with the
        /// preferences files folder or the temp folder. Otherwise a local backup returns false. Any
        /// other backup is accepted only if its containing folder is a known restore target. Both
        /// preference values are expected to be non-null strings, because StartsWith throws on a
        /// null argument.
        /// </summary>
        public bool ValidateTargetPath()
        {
            string strDASFolder = App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;
           
#region Verify Dashboard Temp path
            string strDASTempPath = App.NBPreferences.GetProperty(NBEngineLib.NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_TEMP_PATH) as string;
            // The null-or-empty test comes first, so the StartsWith and LastIndexOf calls below
            // always receive a non-empty path.
            if (string.IsNullOrEmpty(ActiveFilePath) || ActiveFilePath.StartsWith(strDASFolder)
                || ActiveFilePath.StartsWith(strDASTempPath))
            {
                return true;
            }
#endregion
            //if current location is not default target path
            if (IsLocalBackup)
                return false;
            //for online backups
            string currentPath = string.Empty;
            // If there is no backslash, currentPath stays empty and only an empty restore target
            // can match it.
            int idx = ActiveFilePath.LastIndexOf(@"\");
            if (idx >= 0)
            {
                // Keeps everything before the last backslash. For example, "E:\Online\set1\file"
                // becomes "E:\Online\set1".
                currentPath = ActiveFilePath.Remove(idx);
            }
            return IsValidTarget(currentPath);
        }
        #region Dispose
        /// <summary>
        /// Releases the collection and then suppresses finalization, so the finalizer never runs
        /// Dispose(false) afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On Dispose, releases the COM collection; from the finalizer, only drops it. Either way the
        /// reference is nulled, so a second call receives null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                UtilityFunctions.DisposeCOMObject(RestoreTargetPaths);
            RestoreTargetPaths = null;
        }

        /// <summary>
        /// The finalizer path only nulls the reference and never calls DisposeCOMObject.
        /// </summary>
        ~BackupInfo() 
        {
            Dispose(false);
        }
        #endregion
    }

    /// <summary>
    /// Holds the restore target a backup was recorded with and the target derived from where the
    /// backup file is now. IsValid becomes true only once InitBackupPatchInfo has finished.
    /// </summary>
    public class BackupPatchInfo
    {
        public string OriginalTargetPath { get; set; }

        public string AmendedTargetPath { get; set; }

        public bool IsValid { get; set; }

        /// <summary>
        /// Calling ClearRes here means both paths start as empty strings, never null.
        /// </summary>
        public BackupPatchInfo()
        {
            ClearRes();
        }

        public void ClearRes()
        {
            OriginalTargetPath = "";
            AmendedTargetPath = "";
            IsValid = false;
        }

        /// <summary>
        /// lhs, its RestoreTargetPath and its ActiveFilePath must all be non-null. If Substring
        /// throws, IsValid keeps its previous value.
        /// </summary>
        public void InitBackupPatchInfo(BackupInfo lhs)
        {
            OriginalTargetPath = lhs.RestoreTargetPath;
            if (lhs.IsLocalBackup)
            {
                // Takes a prefix of the current file path that is as long as the original target.
                // For example, original "D:\Old" (6 characters) and file "E:\New\x" give "E:\New".
                // If the file path is shorter than the original target, Substring throws
                // ArgumentOutOfRangeException.
                AmendedTargetPath = lhs.ActiveFilePath.Substring(0, OriginalTargetPath.Length);
            }
            else
            {
                // For online backups the amended target is the file's folder, meaning everything
                // before the last backslash. A path with no backslash gives idx -1, and Substring
                // then throws.
                int idx = lhs.ActiveFilePath.LastIndexOf('\\');
                AmendedTargetPath = lhs.ActiveFilePath.Substring(0, idx);
            }
            IsValid = true;
        }
    }
}
