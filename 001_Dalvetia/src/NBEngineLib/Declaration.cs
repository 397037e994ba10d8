#pragma warning disable 1591

namespace Ellemex.BackItUp.Models
{
    public enum CompareOption
    {
        
        None,
        
        LessThan,
        
        BiggerThan,
    }
    
    public enum EnableState
    {
        
        Enabled,
        
        Disabled,
    }
    
    public interface INBInstanceManagerWrapper
    {
        
        event JobStatusChangedEventHandler JobStatusChanged;

        event JobProgressChangedEventHandler JobProgressChanged;

        event ShowDialogEventHandler ShowDialogEvent;

        void SetMessageReturnResult(uint messageId, ShowDialogEventArgs.DialogType type, string jobName, int result, bool isChecked);
    }
    
    public delegate void JobProgressChangedEventHandler(object sender, JobProgressChangedEventArgs e);
    
    public delegate void JobStatusChangedEventHandler(object sender, JobStatusChangedEventArgs e);
    
    public enum MenuOption
    {
        
        Run,
        
        Copy,
        
        Modify,
        
        ToggleStatus,
        
        Export,
        
        Delete,
        
        Restore,
        
        Search,
        
        Properties,
        
        BackupDelete,
    }
    
    public delegate void ShowDialogEventHandler(object sender, ShowDialogEventArgs e);
}
namespace Ellemex.BackItUp.Navigation
{
    public interface IHelpContextController
    {
        
        string UserManualName { get; }
    }
    
    public interface INavigationBarController
    {
        
        string ToolTipString { get; }

        string Title { get; }

        bool IsValidData { get; }
    }
    
    public interface INavigationHostController
    {
        
        global::BackItUp.Common.ResultCode Preprocessor();

        global::BackItUp.Common.ResultCode SaveData();

        global::BackItUp.Common.ResultCode Leave(INavigationStep step);

        bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo);

        bool CanFinish();

        int DefaultSelectedIndex { get; set; }
        

        System.Collections.Generic.IEnumerable<INavigationStep> Steps { get; set; }
    }
    
    public interface INavigationService
    {
        
        string NavigationTitle { get; set; }

        bool HasNavigationBar { get; set; }

        bool HasSyncNavigationBar { get; set; }

        System.Windows.Navigation.NavigationService NavigationService { get; set; }

        INavigationHostController NavigationHostController { get; set; }

        System.Windows.Input.ICommand NavigateCommand { get; }

        System.Windows.Input.ICommand GoBackCommand { get; }

        System.Windows.Input.ICommand GoForwardCommand { get; }

        System.Collections.ObjectModel.ObservableCollection<INavigationStep> NavigationSteps { get; set; }

        INavigationStep CurrentStep { get; }

        INavigationStep PreviousStep { get; }

        int FindStep(string sourceUri, long sourceId);

        void RemoveSteps(int index, int count);
    }
    
    public interface INavigationStep : Dalvetia.Dashboard.Navigation.INavigationBarItem
    {
        
        object UserData { get; set; }

        string SourceUri { get; }

        long SourceId { get; }

        System.Windows.FrameworkElement SourceElement { get; }

        object ViewModel { get; }

        string UserManualName { get; }

        int TargetPageIndex { get; set; }

    }

    public interface INavigationStepController
    {

        global::BackItUp.Common.ResultCode Preprocessor(INavigationStep stepMyself);

        global::BackItUp.Common.ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom);

        global::BackItUp.Common.ResultCode SaveData(INavigationStep stepMyself);

        global::BackItUp.Common.ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo);

        global::BackItUp.Common.ResultCode Close(INavigationStep stepMyself);
    }
    
    public static class NavigationSourceName
    {

        public const string VirtualPageTypeName = "";

        public const string HomePageTypeName = "Dalvetia.Dashboard.HomePage";

        public const string NavigationPageTypeName = "Ellemex.BackItUp.Navigation.NavigationPage";

        public const string BackupPageTypeName = "Dalvetia.Dashboard.BackupPage";

        public const string SelectFileTypesPageTypeName = "Dalvetia.Dashboard.SelectFileTypesPage";

        public const string SelectSchedulePageTypeName = "Dalvetia.Dashboard.SelectSchedulePage";

        public const string SelectTargetsPageTypeName = "Dalvetia.Dashboard.SelectTargetsPage";
        
        public const string RestorePageTypeName = "Dalvetia.Dashboard.RestorePage";

        public const string SelectPlanPageTypeName = "Dalvetia.Dashboard.SelectPlanPage";

        public const string SelectFilesToRestorePageTypeName = "Dalvetia.Dashboard.SelectFilesToRestorePage";

        public const string SelectLocationPageTypeName = "Dalvetia.Dashboard.SelectLocationPage";

        public const string SettingsPageTypeName = "Dalvetia.Dashboard.Common.Settings";

        public const string DeviceSettingsPageTypeName = "Dalvetia.Dashboard.Devices.DeviceSettings";
        
        public const string SelectAccountPageTypeName = "Dalvetia.Dashboard.Share.SelectAccountPage";

        public const string SelectFilesPageTypeName = "Dalvetia.Dashboard.Share.SelectFilesPage";

        public const string SelectAlbumPageTypeName = "Dalvetia.Dashboard.Share.SelectAlbumPage";

        public const string SyncPageTypeName = "Dalvetia.Dashboard.SyncPage";

        public const string SyncGreateNewPlanTypeName = "Dalvetia.Dashboard.Sync.SyncGreateNewPlanPage";
             
        public const string SyncSelectFileTypesPageName = "Dalvetia.Dashboard.Sync.SelectFileTypesPage";

        public const string SyncSelectTargetsPageName = "Dalvetia.Dashboard.Sync.SelectTargetsPage";

        public const string ArchivePageTypeName = "Dalvetia.Dashboard.Archive.ArchivePage";

        public const string MobileBackupTypeName = "Dalvetia.Dashboard.MobileBackupPage";

        public const string MobileBackupAccountDetailsTypeName = "Dalvetia.Dashboard.MobileBackup.AccountDetails";

        public const string SocialPageTypeName = "Dalvetia.Dashboard.SocialPage";
    }
    
    public enum NavigationSourceType
    {
        BackupSubNavigation,
        SyncSubNavigation,
        RestoreSubNavigation,
        ShareSubNavigation
    }
}
namespace Ellemex.BackItUp.Threads
{
    public interface IOrderItem
    {
        
        event OderCompletedEventHandler OderCompleted;

        global::BackItUp.Common.BackItUpResult ExecuteMethod();

        bool RaiseOrderCompleted(global::BackItUp.Common.BackItUpResult myResult);
    }
    
    public interface IOrderProcessingFactory
    {
        
        event OrderProcessingEventHandler OrderProcessingStopped;

        bool IsRunning { get; }

        void CancelAllOrders();

        void BookAnOrder(IPipelineOrder oder);

        bool StartOrderProcessing();

        bool StopOrderProcessing();
    }
    
    public interface IOrderProcessingWorker
    {
        
        bool IsWorking { get; }

        bool Assign(IPipelineOrder oder);

        void CancelOrder();

        void Stop();
    }

    public interface IPipelineOrder
    {
        
        event System.Windows.RoutedEventHandler Completed;

        string Name { get; }

        System.Collections.ObjectModel.Collection<IOrderItem> OrderItems { get; set; }

        void RaiseCompleted();
    }
    
    public delegate void OderCompletedEventHandler(object sender, OderCompletedEventArgs e);
    
    public delegate void OrderProcessingEventHandler(object sender, OrderProcessingEventArgs e);
}
namespace Ellemex.BackItUp.ViewModels
{
    public enum UpDatingEnum
    {
        
        eAdd,
        
        eUpdate,
        
        eRemove,
    }
}
namespace Dalvetia.Dashboard
{
    public enum BackupTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public interface ISelectPlanPageModel
    {
        
        string SelectedJobGuid { get; }
    }

    internal interface ISettingsTabItemController
    {

        bool LoadData();
    }
    
    public interface ITask
    {
        
        string Title { get; }


        System.Windows.Controls.ToolTip ToolTip { get; }

        string Description { get; }

        string Subtext { get; }

        System.Windows.Input.ICommand Command { get; }

        object CommandParameter { get; }

        bool IsLicensed { get; }

        string AutomationId { get; }

        int Order { get; }

        string TaskGUID { get; }

        bool IsWaiting { get; set; }

        void RefreshStatus();
    }
    
    public interface ITaskPageViewModel
    {

        System.Collections.Generic.IEnumerable<PlanListItemViewModel> PlanList { get; }
        
        void Remove(PlanListItemViewModel item);
        
        void RefreshPlanListCollectionManually(Dalvetia.Dashboard.Devices.IDeviceData deviceData);
    }
    
    public enum MobileBackupTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public delegate void RestoreSelectPlanChangedEventhandle(string newSelectedPlan);
    
    public enum RestoreTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public enum SaveTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public enum ShareTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public enum SocialTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public enum SocialTypes
    {
        
        None,
        
        Share,
        
        Save,
    }
    
    public enum SyncTaskStatus
    {
        
        eNone,
        
        eProtected,
        
        eHalted,
        
        eFailed,
    }
    
    public delegate void UpdateContentsProc(long NoOfFiles, long totalSize, long totalFileCount, long totalFolderCount, bool isFinished);
    
    public delegate void WifiBackupConnectionChangeEventhandler(string newConnectionInfoString);
    
    public delegate void WifiBackupWorkStateChangeEventhandler(string deviceID, string planID, bool isWorking);
    
    public delegate void WifiPlanArriveEventhandler(string newPlanInfo);
}
namespace Dalvetia.Dashboard.DeviceSettings
{
    public enum CloudAccountManagementPage
    {
        
        eInformationPage,
        
        eChangePasswordsPage,
        
        eUpgradePage,
    }
    
    public enum CloudManagePage
    {
        
        eMainPage,
        
        eRegisterPage,
        
        eSendForgetPasswordsRequestPage,
        
        eSendedForgetPasswordsRequestPage,
        
        eActivationPage,
        
        eCloudAccountManagementPage,
    }
    
    public interface IInfoPanelData
    {
        
        void ExecExplorer();
    }

    public interface IManagePanelData
    {
        
        void ClickTestFaildInfo();
        
        void DriveTest(bool bFromInit);
        
        void GetThumbnails(bool bFromInit);
        
        void ResetPowerState();

        bool IsDisplayInfo { get; set; }
    }

    public interface ISupportPanelData
    {
        
        void ProductInfoAreaURLClick(object obj);
        
        void RegionInfoAreaURLClick(object obj);
    }
}
namespace Dalvetia.Dashboard.Devices
{
    public enum DeviceType
    {

        eDalvetiaDas,

        eDalvetiaNas,

        eDalvetiaCloud,

        eOtherDevice,

        ePC,
    }

    public delegate void DeviceListChangeEventHandler(bool bAdd, System.Collections.Generic.List<string> uniqueIds);
    
    public interface IDeviceData : System.IEquatable<IDeviceData>
    {
        
        string UniqueId { get; }


        string ProductID { get; }

        string ProductName { get; }

        string ProductLabel { get; }

        string Color { get; }


        string SmallImage { get; }

        string MiddleImage { get; }

        string LargeImage { get; }

        System.Collections.Generic.IEnumerable<string> PartitionsRootPath { get; set; }
        

        string SerialNumber { get; }


        string FirmWare { get; }


        string ImagePath { get; }


        string Description { get; }


        string UsedSpace { get; set; }


        double UsedSpacePercent { get; set; }


        bool IsHidden { get; set; }


        bool IsRegister { get; set; }


        string Manufacturer { get; set; }


        string Model { get; set; }


        bool IsConnecting { get; set; }


        bool IsDefault { get; set; }
        

        bool IsDalvetiaDevice { get; }


        long Capacity { get; set; }
        

        string CapacityString { get; }


        long FreeSpace { get; set; }


        DeviceType DeviceType { get; }


        Fetures DeviceFetures { get; set; }


        string DriveLetter { get; set; }


        bool IsGettingThumbmail { get; set; }


        int ThumbmailPercent { get; set; }


        int SucceedCount { get; set; }


        int FailCount { get; set; }


        bool IsExpired { get; set; }


        string FormatType { get; set; }


        int VID { get; set; }


        string DeviceID { get; set; }

        IDeviceData Copy();

        
        void RefreshFreeSpace();
    }

    public interface IDeviceService
    {

        System.Collections.ObjectModel.ReadOnlyObservableCollection<IDeviceData> DeviceList { get; }

        IDeviceData QueryDevice(string deviceUniqueId);
        
        event DeviceListChangeEventHandler DeviceListChanged;
    }

    public interface IPartitionData
    {


        DeviceType DeviceType { get; }

        string DeviceUniqueId { get; }
        

        string SerialNumber { get; }


        string Image { get; }


        string DisplayName { get; }


        string ProductLabel { get; }


        string ProductID { get; }


        string VolumeLabel { get; }


        string RootPath { get; }


        string RootFolder { get; set; }
        

        string RootPathDescription { get; }


        long TotalSize { get; }


        string FressSpaceDescription { get; }
        

        long UsedSpace { get; }
        

        long FreeSpace { get; }


        System.Nullable<bool> IsChecked { get; set; }
        

        long VolumeSerialNumber { get; set; }
        

        string FileSystem { get; }


        System.Collections.Generic.List<IPartitionData> SubPartitionDatas { get; set; }
        

        string SelectedSubPath { get; set; }
        

        System.Collections.Generic.List<string> SubPaths { get; set; }
        

        bool IsEnable { get; set; }
        
        bool IsShowSN { get; set; }
        
        bool IsDefaultBackupDevice { get; set; }

        bool IsAdvancedOption { get; set; }

        string CloudAccount { get; set; }

        bool IsPathEqual(string path);

        System.Windows.Visibility CloudIsDisplay { get; set; }
    }
    
    [System.Obsolete("This class/interface not totally implemented yet, please don't use it before completed.", false)]
    public interface IVolumeService
    {
        
        event VolumeChangedEventHandler VolumeChanged;
        
        System.Collections.Generic.IEnumerable<IPartitionData> PartitionList { get; }

        IPartitionData Query(string path);

        IPartitionData Query(long volumeSerialNumber);

        long QuerySerialNumber(string path);

        string QueryRootPath(long volumeSerialNumber);
    }
    
    public delegate void NasDetectEventhandle(NasDeviceInfo data);
    
    public enum NasPathType
    {
        
        Public,
        
        Private,
        
        Other,
    }
    
    public delegate void VolumeChangedEventHandler(object sender, VolumeChangedEventArgs e);
}
namespace Dalvetia.Dashboard.Navigation
{
    public interface INavigationBarItem
    {
        
        bool IsHidden { get; set; }

        bool IsEnabled { get; set; }

        string Title { get; set; }

        string ToolTip { get; set; }
    }
}
namespace Dalvetia.Dashboard.SNSBLL
{
    public interface IRequestCloseViewModel
    {
        
        event RequestCloseEventHandler RequestClose;
    }

    public delegate void LoginComplectedEventHandler(object sender, LoginComplectedEventArg e);
    
    public enum LoginEntryPoint
    {
        
        SharePage,
        
        ArchivePage,
        
        Other,
    }
    
    public delegate void RequestCloseEventHandler(object sender, RequestCloseEventArgs e);
}
namespace Dalvetia.Dashboard.DalvetiaWifiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DalvetiaWifiService.IWifiControlService", CallbackContract=typeof(Dalvetia.Dashboard.DalvetiaWifiService.IWifiControlServiceCallback))]
    public interface IWifiControlService
    {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnnectionString", ReplyAction="http://tempuri.org/IWifiControlService/GetConnnectionStringResponse")]
        string GetConnnectionString();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetCurrentRunningAccount", ReplyAction="http://tempuri.org/IWifiControlService/SetCurrentRunningAccountResponse")]
        void SetCurrentRunningAccount(string account);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/SetTargetPathResponse")]
        void SetTargetPath(string targetPath);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetTargetPathAndSerialNum", ReplyAction="http://tempuri.org/IWifiControlService/SetTargetPathAndSerialNumResponse")]
        void SetTargetPathAndSerialNum(string targetPath, string dasSerialNum, int status);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetTargetPath", ReplyAction="http://tempuri.org/IWifiControlService/GetTargetPathResponse")]
        string GetTargetPath();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetDasSerialNum", ReplyAction="http://tempuri.org/IWifiControlService/GetDasSerialNumResponse")]
        string GetDasSerialNum();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StartMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StartMovingBackupsResponse")]
        void StartMovingBackups();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/StopMovingBackups", ReplyAction="http://tempuri.org/IWifiControlService/StopMovingBackupsResponse")]
        void StopMovingBackups();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetConnectedDevices", ReplyAction="http://tempuri.org/IWifiControlService/GetConnectedDevicesResponse")]
        WifiDeviceInformation[] GetConnectedDevices();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/GetDeviceState", ReplyAction="http://tempuri.org/IWifiControlService/GetDeviceStateResponse")]
        WifiDeviceState GetDeviceState(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/AddServicePortToWinFireWall", ReplyAction="http://tempuri.org/IWifiControlService/AddServicePortToWinFireWallResponse")]
        void AddServicePortToWinFireWall();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetDalvetiaToken", ReplyAction="http://tempuri.org/IWifiControlService/SetDalvetiaTokenResponse")]
        void SetDalvetiaToken(string token, string dalvetiaServiceAddress, string accountEmail, string timeout);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/ClearDalvetiaToken", ReplyAction="http://tempuri.org/IWifiControlService/ClearDalvetiaTokenResponse")]
        void ClearDalvetiaToken();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWifiControlService/SetDeviceXml", ReplyAction="http://tempuri.org/IWifiControlService/SetDeviceXmlResponse")]
        void SetDeviceXml(string deviceXMLpath);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IWifiControlServiceCallback
    {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceConnected")]
        void WifiDeviceConnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceDisconnected")]
        void WifiDeviceDisconnected(string deviceId, string deviceModelName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationStarted")]
        void WifiDeviceOperationStarted(string deviceId, string deviceModelName, Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiDeviceOperationEnded")]
        void WifiDeviceOperationEnded(string deviceId, string deviceModelName, Dalvetia.Dashboard.DalvetiaWifiService.WifiDeviceOperationType operationType);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiConnectionInfoStringModified")]
        void WifiConnectionInfoStringModified(string newConnectionInfoString);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/WifiPlanArrived")]
        void WifiPlanArrived(string newPlanInfo);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IWifiControlService/TargetPathRequested")]
        void TargetPathRequested(string diskSerialNumber);
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceOperationType", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum WifiDeviceOperationType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationBackup = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRestore = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationRemoveBackup = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WifiDeviceState", Namespace="http://schemas.datacontract.org/2004/07/NBWcfRestLib")]
    public enum WifiDeviceState
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsBackingUp = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRestoring = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsMonitoring = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsConnnected = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsDisconnected = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StateIsRemoving = 5,
    }
}
