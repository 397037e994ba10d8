using System;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using NBEngineLib;
using BackItUp.Common;
namespace BackItUp.Wizard
{
    /// <summary>
    /// This interface is implemented by the Wizard Host.  It is used to coordinate communication between a 
    /// Wizard Page and it's host without interconnection between the Wizard Pages.  This allows greater
    /// flexibility in changing the Wizard UI at a slight cost in complexity.
    /// </summary>
    public interface IWizardHost
    {
        /// <summary>
        /// Delegate the host calls when the active page changes; MethodInvoker takes no arguments,
        /// so handlers must read CurrentPage themselves.
        /// </summary>
        System.Windows.Forms.MethodInvoker PageChanged { get; set; }
        bool FormatDriveCompleted { get; set; }
        bool IsWizardModified { get; set; }

        IJobData Data { get; }
        ExtraWizardData ExtraData { get; }
        IPreferences Preferences { get; }
        IOnlineService OnlineService { get; }

        /// <summary>
        /// Collection of the IWizardPages.  This is provided so that the Host Window can have set-focus logic.
        /// </summary>
        Common.ObservableDictionary<NBEngineLib.WizardPage, IWizardPage> Pages { get;}
        WizardType WizardType { get; set; }
        WizardOptions Options { get; set; }

        AutoBackupType AutoBackupType {get; set;}

        /// <summary>
        /// Gets the current page.
        /// </summary>
        IWizardPage CurrentPage { get; }

        NBBridgeLib.INBTaskScheduler TaskScheduler { get; }
        NBBridgeLib.INBTaskScheduler TaskSchedulerElevated { get; }

        /// <summary>
        /// Lets a page trigger the same handling as a wizard button; the result reports whether the
        /// host acted on the click.
        /// </summary>
        bool ButtonClicked(WizardButtonType buttonType);

        /// <summary>
        /// Two overloads start a task with the given status, one for a single file name and one for
        /// a list of source paths.
        /// </summary>
        void Start(TaskStatus status, string fileName);

        void Start(TaskStatus status, Array sourcePathsList);

        /// <summary>
        /// The flag chooses whether the target page opens in smart backup mode.
        /// </summary>
        void ActivateTargetPage(bool isStartSmartBackup);
        void ActivateSettingPage();
        void ActivateSatusPage();
        void ActivateLocalAutoBackup(bool bResult);
        
        void ActivateOnlineSubscriptionSettings();
        void ActivateAutoBackupOptions();
        void ActivateOnlineBackup();
        void ReloadOnlineBackupPage();
        void ActivateOnlineLoginPage();
        void ActivateOnlineBackupStatus();
        void ActivateOnlineDeleteBackup();
        void EnableOnlineButtons(bool isStatusEnable, bool isSubscriptionEnable, bool isDeleteEnable);
        void EnableLocalButtons(bool isStatusEnable, bool isTargetEnable, bool isSettingEnable);
        void ActivateHomepage();
        /// <summary>
        /// Drive operations return false when they fail, so callers should check the result before
        /// going on.
        /// </summary>
        bool FormatSelectedDrive(string strDriveLetter);
        /// <summary>
        /// Takes both the DriveInfo and the letter of the drive to convert.
        /// </summary>
        bool ConvertSelectedDrive(System.IO.DriveInfo targetDriveInfo, string strDriveLetter);
        /// <summary>
        /// Takes a WPF Visibility value, so Hidden and Collapsed lay out differently.
        /// </summary>
        void SetViewButtonVisibility(Visibility viewButtonVisible);
        /// <summary>
        /// Pass false to block input to the main window during long work, and true to restore it.
        /// </summary>
        void EnableMainWindow(bool isEnable); 
    }
}
