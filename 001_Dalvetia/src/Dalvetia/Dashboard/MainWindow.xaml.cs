/*
 * Hosts the dashboard's main WPF window, which draws its own title bar and resize edges, exposes
 * dependency properties for its XAML, and runs menu commands that are gated by the engine's
 * license checks. The title-bar handlers (drag, maximize, restore, double-click, drag-down) share
 * the saved bounds in rcnormal, the IsMax flag and the press point p, so they must be changed
 * together. Each command closes open menus by sending "CloseMenuMessage" through the mediator.
 * Loading the window wires navigation, job progress, the update check, command-line wizards and
 * device-change handlers. Those handlers run from WindowProc, which also fits maximized size to
 * the nearest monitor's work area.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;

using System.ServiceModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Threading;
using System.Reflection;
using System.ComponentModel.Composition;

namespace Dalvetia.Dashboard
{
    using System.Windows.Forms;
    using BackItUp;
    using BackItUp.Common;
    using BackItUp.Messaging;
    using Cursor = System.Windows.Input.Cursor;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using Ellemex.BackItUp.Commands;
    using NBEngineLib;
    using Utilities;
    using Utilities.Log;
    using Utilities.WindowsAPI;
    using UtilityFunctions = Utilities.UtilityFunctions;
    using Dalvetia.Dashboard.Contract;
    using Dalvetia.Dashboard.Navigation;
    using Ellemex.BackItUp.Navigation;
    
    [Export]
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the cursor map, the XAML tree, layout, data context and event hooks in this
        /// order. The map must give every ResizeDirection member a cursor, because ResizePressed
        /// indexes it directly and a missing key would throw KeyNotFoundException.
        /// </summary>
        public MainWindow()
        {
            this.cursors = new Dictionary<ResizeDirection, Cursor>()
{
    {ResizeDirection.Top,System.Windows.Input.Cursors.SizeNS},
    {ResizeDirection.Bottom,System.Windows.Input.Cursors.SizeNS},
    {ResizeDirection.Left,System.Windows.Input.Cursors.SizeWE},
    {ResizeDirection.Right,System.Windows.Input.Cursors.SizeWE},
    {ResizeDirection.TopLeft,System.Windows.Input.Cursors.SizeNWSE},
    {ResizeDirection.BottomRight,System.Windows.Input.Cursors.SizeNWSE},
    {ResizeDirection.TopRight,System.Windows.Input.Cursors.SizeNESW},
    {ResizeDirection.BottomLeft,System.Windows.Input.Cursors.SizeNESW}
};
            // Must run before AdjustLayoutForXPIssue, which touches gridTitleBar and ResizeTopBar;
            // those named fields stay null until InitializeComponent creates the elements.
            InitializeComponent();

            // Runs in the constructor because WPF allows AllowsTransparency to change only before
            // the window is first shown; setting it later throws InvalidOperationException.
            AdjustLayoutForXPIssue();

            // Uses the shared singleton view model. StartWizard and Dispose read it back through
            // DataContext, so Dispose affects that one shared instance.
            DataContext = MainWindowViewModel.Instance;

            // Lets WM_COPYDATA reach this window across integrity levels.
            this.ChangeWindowMessageFilter();
            // Registering with the mediator routes "MainWinMinimizeMessage" and
            // "MainWinNormalMessage" to the MediatorMessageSink methods below. The field must be
            // set before any command or mouse-move handler runs, since they all send through it.
            mediatorMessaging = App.mediator;
            mediatorMessaging.Register(this);
            calendarSetTime = false;

            // The press handler starts DragMove from any point of the window that does not handle
            // the click itself; the release handler fixes the restore/maximize buttons afterwards.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MainWindow_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(MainWindow_MouseLeftButtonUp);

            AppProductTitle = App.AppTitle;

            // The HwndSource exists only from SourceInitialized on. ResizeWindow sends to its
            // Handle, so _HwndSource stays null until this event has fired.
            this.SourceInitialized += delegate(object sender, EventArgs e)
            {
                _HwndSource = PresentationSource.FromVisual((Visual)sender) as HwndSource;
            };
            this.MouseMove += new System.Windows.Input.MouseEventHandler(Window_MouseMove);
        }

        #region DependencyProperty
        /// <summary>
        /// Dependency properties registered so the window's XAML can bind to them; the CLR wrappers
        /// below only call GetValue/SetValue, except InfoHeight.
        /// </summary>
        public static readonly DependencyProperty AppProductTitleProperty =
            DependencyProperty.Register("AppProductTitle",
            typeof(string),
            typeof(MainWindow),
            new UIPropertyMetadata());

        /// <summary>
        /// Kept in step with InfoHeight by that property's CLR setter only. A binding or a direct
        /// SetValue on InfoHeightProperty bypasses the setter, so this flag does not follow it
        /// then.
        /// </summary>
        public static readonly DependencyProperty BInfomationVisibleProperty =
            DependencyProperty.Register("BInfomationVisible",
            typeof(bool),
            typeof(MainWindow));

        public static readonly DependencyProperty BBackupStatusVisibleProperty =
           DependencyProperty.Register("BBackupStatusVisible",
           typeof(bool),
           typeof(MainWindow));

        public static readonly DependencyProperty InfoHeightProperty =
           DependencyProperty.Register("InfoHeight",
           typeof(int),
           typeof(MainWindow));

        /// <summary>
        /// Defaults: the hidden panel and the old menu start collapsed and the new menu starts
        /// visible. ExecuteCommand ignores command-line requests while the hidden panel is visible.
        /// </summary>
        public static readonly DependencyProperty IsHiddenPanelVisibilityProperty =
            DependencyProperty.Register("IsHiddenPanelVisibility",
            typeof(Visibility),
            typeof(MainWindow),
            new UIPropertyMetadata(System.Windows.Visibility.Collapsed));

        public static readonly DependencyProperty OldMenuVisibilityProperty =
            DependencyProperty.Register("OldMenuVisibility",
            typeof(Visibility),
            typeof(MainWindow),
            new UIPropertyMetadata(System.Windows.Visibility.Collapsed));

        public static readonly DependencyProperty NewMenuVisibilityProperty =
            DependencyProperty.Register("NewMenuVisibility",
            typeof(Visibility),
            typeof(MainWindow),
            new UIPropertyMetadata(System.Windows.Visibility.Visible));

        /// <summary>
        /// Defaults to 0 and is never changed by code shown here.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty =
           DependencyProperty.Register("ColumnWidth",
           typeof(int),
           typeof(MainWindow),
           new UIPropertyMetadata(0)
           );

        /// <summary>
        /// Defaults to NaN, which WPF treats as Auto when bound to a Width.
        /// </summary>
        public static readonly DependencyProperty TopMenuButtonWidthProperty =
           DependencyProperty.Register("TopMenuButtonWidth",
           typeof(double),
           typeof(MainWindow),
           new UIPropertyMetadata(double.NaN)
           );

        /// <summary>
        /// Static, so it is shared by every MainWindow instance. WindowProc raises it on device
        /// arrival or removal, and each windowMain_Loaded adds another full set of handlers to it.
        /// </summary>
        public static event MethodInvoker DeviceChanged;

        public string AppProductTitle
        {
            get { return (string)this.GetValue(AppProductTitleProperty); }
            set { this.SetValue(AppProductTitleProperty, value); }
        }

        /// <summary>
        /// A plain field behind a CLR property, so bindings get no change notification when it is
        /// set.
        /// </summary>
        public bool CalendarSetTime
        {
            get { return calendarSetTime; }
            set { calendarSetTime = value; }
        }

        public Visibility IsHiddenPanelVisibility
        {
            get { return (Visibility)this.GetValue(IsHiddenPanelVisibilityProperty); }
            set { this.SetValue(IsHiddenPanelVisibilityProperty, value); }
        }

        public int ColumnWidth
        {
            get { return (int)this.GetValue(ColumnWidthProperty); }
            set { this.SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// Setting the height also drives BInfomationVisible. For example, 0 sets it false and 120
        /// sets it true.
        /// </summary>
        public int InfoHeight
        {
            get { return (int)this.GetValue(InfoHeightProperty); }
            // Stores the height first and then derives the visibility flag from it.
            set
            {
                this.SetValue(InfoHeightProperty, value);
                if (value == 0)
                {
                    this.SetValue(BInfomationVisibleProperty, false);
                }
                else
                {
                    this.SetValue(BInfomationVisibleProperty, true);
                }
            }
        }

        public bool BBackupStatusVisible
        {
            get { return (bool)this.GetValue(BBackupStatusVisibleProperty); }
            set { this.SetValue(BBackupStatusVisibleProperty, value); }
        }

        public bool BInfomationVisible
        {
            get { return (bool)this.GetValue(BInfomationVisibleProperty); }
            set { this.SetValue(BInfomationVisibleProperty, value); }
        }

        /// <summary>
        /// Asked of the engine on every read, with no caching or change notification. The
        /// RESTRICTION usage type is the one that IsWizardAllowed treats as "restricted" when it
        /// returns true.
        /// </summary>
        public bool IsOnlineRestriction
        {
            get
            { return App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION); }
        }

        /// <summary>
        /// Same online-storage limitation as IsOnlineRestriction, but queried with the
        /// ADVERTISEMENT usage type.
        /// </summary>
        public bool IsOnlineVisible
        {
            get
            { return App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Backup_OnlineStorage, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT); }
        }

        #endregion

        /// <summary>
        /// The message-filter API exists only from Vista on, so older systems skip the call.
        /// </summary>
        private void ChangeWindowMessageFilter()
        {
            if (!UtilityFunctions.IsBelowVista())
            {
                // WM_COPYDATA
                NativeMethods.ChangeWindowMessageFilter(0x004A, ChangeWindowMessageFilterFlags.MSGFLT_ALLOW);
            }
        }

        #region Title bar handling
        /// <summary>
        /// Records the press point in the field p, which Window_MouseMove compares against to
        /// detect a downward drag from a maximized window. DragMove throws
        /// InvalidOperationException when the left button is no longer down; that exception is only
        /// logged here.
        /// </summary>
        private void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                p = e.MouseDevice.GetPosition(this);
                this.DragMove();
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// If the window is maximized when the drag ends, the maximize button is swapped for the
        /// restore button.
        /// </summary>
        private void MainWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    borderMax.Visibility = Visibility.Collapsed;
                    borderNormal.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.ToString());
            }
        }

        private void borderClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void borderMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Saves the current bounds in rcnormal before moving the window, so that borderNormal can
        /// put them back. The window is then pinned to 0,0 and sized to the work area.
        /// </summary>
        private void borderMax_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            borderMax.Visibility = Visibility.Collapsed;
            borderNormal.Visibility = Visibility.Visible;

            rcnormal = new Rect(Left, Top, Width, Height);
            Left = 0;
            Top = 0;

            // The width is capped at the primary screen width. For example, a 3840-wide work area
            // on a 1920-wide primary screen gives Width 1920, while a 1366 work area gives 1366.
            Rect workArea = SystemParameters.WorkArea;
            if (SystemParameters.WorkArea.Width > SystemParameters.PrimaryScreenWidth)
            {
                Width = SystemParameters.PrimaryScreenWidth;
            }
            else
            {
                Width = workArea.Width;
            }
            Height = workArea.Height;

            // Sets both the explicit size and WindowState. IsMax tells borderNormal that rcnormal
            // holds valid bounds.
            WindowState = WindowState.Maximized;
            IsMax = true;
        }

        /// <summary>
        /// Restores from a maximize. When IsMax is false (the window was maximized another way),
        /// the position is computed rather than restored: Width 1920 and Top 100 give Left 960 and
        /// Top 50. In both cases the size comes from rcnormal.
        /// </summary>
        private void borderNormal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsMax)
            {
                Left = this.Width / 2;
                Top = Top / 2;
            }
            else
            {
                Left = rcnormal.Left;
                Top = rcnormal.Top;
            }
            Width = rcnormal.Width;
            Height = rcnormal.Height;

            borderMax.Visibility = Visibility.Visible;
            borderNormal.Visibility = Visibility.Collapsed;

            // Clearing IsMax makes a later restore compute the position again unless borderMax
            // runs first.
            WindowState = WindowState.Normal;
            IsMax = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// On a double-click, toggles using the same width cap as borderMax. With a 1920 work area
        /// the first double-click maximizes to 1920, and the second finds ActualWidth == 1920 and
        /// restores. Any other width, even slightly off, maximizes again.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                Rect workArea = SystemParameters.WorkArea;
                double maxWidth = workArea.Width;
                if (SystemParameters.WorkArea.Width > SystemParameters.PrimaryScreenWidth)
                {
                    maxWidth = SystemParameters.PrimaryScreenWidth;
                }

                if (this.ActualWidth == maxWidth)
                {
                    // Null sender and arguments are fine here, because neither handler reads them.
                    borderNormal_MouseLeftButtonDown(null, null);
                    return;
                }
                borderMax_MouseLeftButtonDown(null, null);
            }
        }
        #endregion

        #region Taskbar Progress Management
        private void BindingTaskBarToRunningJob(string runningJobName)
        {
        }

        /// <summary>
        /// Resets the taskbar button to 0 of 100 in the Normal state and records Normal in
        /// processBarState, so a following "ProgStart" in UpdateProcessBar does not resend the
        /// state. The calls are made only where the taskbar API reports support.
        /// </summary>
        private void UpdateTaskBarBinding()
        {
            int newProressValue = 0;

            if (TaskbarManager.IsPlatformSupported)
            {
                TaskbarManager.Instance.SetProgressValue(newProressValue, 100, CustomTaskbarManager.TaskbarWindowHandle);

                processBarState = TaskbarProgressBarState.Normal;
                TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal, CustomTaskbarManager.TaskbarWindowHandle);
            }
        }

        #endregion

        /// <summary>
        /// The local p is the current position; this.p is the position stored when the button was
        /// pressed.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point p = e.MouseDevice.GetPosition(this);

            // With the button up, resets the cursor to an arrow unless the pointer is over an
            // element whose Name contains "Resize". Those elements keep the sizing cursor set by
            // ResizePressed.
            if (System.Windows.Input.Mouse.LeftButton != MouseButtonState.Pressed)
            {
                FrameworkElement feSource = e.OriginalSource as FrameworkElement;
                if ((feSource != null) && (!feSource.Name.Contains("Resize")))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            else if (System.Windows.Input.Mouse.LeftButton == MouseButtonState.Pressed && !IsMax && p.Y < 20)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    if (p.Y > this.p.Y)
                    {
                        Left = this.Width / 2;
                        Top = Top / 2;
                        Width = rcnormal.Width;
                        Height = rcnormal.Height;

                        borderMax.Visibility = Visibility.Visible;
                        borderNormal.Visibility = Visibility.Collapsed;

                        WindowState = WindowState.Normal;
                    }
                }
                else
                {
                    rcnormal = new Rect(Left, Top, Width, Height);
                }

            }
        }

        /// <summary>
        /// Derives the direction from the element's Name. "ResizeTopLeft" becomes "TopLeft", which
        /// is ResizeDirection.TopLeft (4) and the SizeNWSE cursor. A name with no matching member
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        private void ResizePressed(object sender, System.Windows.Input.MouseEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            ResizeDirection direction = (ResizeDirection)Enum.Parse(typeof(ResizeDirection), fe.Name.Replace("Resize", ""));

            this.Cursor = cursors[direction];

            // The cursor is updated on every call, but the system resize loop starts only while
            // the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ResizeWindow(direction);
            }
        }

        /// <summary>
        /// Sends WM_SYSCOMMAND with SC_SIZE (61440) plus the edge code, so Windows runs its own
        /// resize loop. For example, BottomRight (8) sends 61448. This needs _HwndSource from
        /// SourceInitialized.
        /// </summary>
        private void ResizeWindow(ResizeDirection direction)
        {
            SendMessage(_HwndSource.Handle, WM_SYSCOMMAND, (IntPtr)(61440 + (int)direction), IntPtr.Zero);
        }

        #region User control fields

        private const int WM_SYSCOMMAND = 0x112;
        private HwndSource _HwndSource;

        private Dictionary<ResizeDirection, Cursor> cursors;

        /// <summary>
        /// Bounds from before maximizing, shared by borderMax, borderNormal and Window_MouseMove.
        /// </summary>
        private Rect rcnormal;

        private System.Windows.Point p;

        /// <summary>
        /// Set only by borderMax and cleared by borderNormal. windowMain_MouseDoubleClick changes
        /// WindowState without touching it, so it can be false while the window is maximized.
        /// </summary>
        private bool IsMax = false;

        private bool calendarSetTime;


        /// <summary>
        /// The values match the Windows WMSZ edge codes that ResizeWindow adds to SC_SIZE, and the
        /// member names must match the resize elements' names after "Resize" is removed.
        /// Renumbering or renaming breaks resizing.
        /// </summary>
        private enum ResizeDirection
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        #endregion

        #region data methods
        public bool IsMaskVisible
        {
            get
            {
                return _isMaskVisible;
            }
        }

        /// <summary>
        /// The mask holds a single child, so a new element replaces any element already shown.
        /// IsMaskVisible reflects the last ShowMask or HideMask call.
        /// </summary>
        public void ShowMask(UIElement element)
        {
            maskBorder.Child = element;

            _isMaskVisible = true;
            maskBorder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Detaches the child as well as hiding the border, so GetMaskContent returns null
        /// afterwards.
        /// </summary>
        public void HideMask()
        {
            maskBorder.Child = null;

            _isMaskVisible = false;
            maskBorder.Visibility = Visibility.Collapsed;
        }

        public UIElement GetMaskContent()
        {
            return maskBorder.Child;
        }

        /// <summary>
        /// Offers a sync plan on the drives that were just plugged (DetectSyncDevice on the mask);
        /// drives plugged while it shows join its list.
        /// </summary>
        private void ShowPluggedDrives()
        {
            // Returns without showing anything when no drives are reported or the sync feature is
            // turned off in the settings.
            Sync.SyncDevice[] plugged = DeviceManager.FindPluggedDrives();
            if (plugged.Length == 0 || !SettingsViewModel.Instance.FeturesSettings.IsSupportSyncFeature)
            {
                return;
            }
            // If the detection view is already on the mask, its list is updated rather than a
            // second view being opened. Its DataContext must be a DetectedSyncDeviceViewModel, or
            // the cast throws InvalidCastException.
            Sync.DetectSyncDevice shown = GetMaskContent() as Sync.DetectSyncDevice;
            if (shown != null)
            {
                ((Sync.DetectedSyncDeviceViewModel)shown.DataContext).Update(plugged);
                return;
            }
            Sync.DetectSyncDevice detect = new Sync.DetectSyncDevice();
            ((Sync.DetectedSyncDeviceViewModel)detect.DataContext).Init(plugged);
            ShowMask(detect);
        }

        /// <summary>
        /// Queues ExecuteCommand on the window's dispatcher with BeginInvoke, so the caller returns
        /// at once. The object[] must match ExecuteCommandDelegate's two string parameters.
        /// </summary>
        public void ExecuteCommandNextInstance(string args1, string args2)
        {
            this.Dispatcher.BeginInvoke(new ExecuteCommandDelegate(ExecuteCommand), new Object[] { args1, args2 });
        }

        /// <summary>
        /// Does nothing while the hidden panel is visible. Otherwise it brings the window forward
        /// through the Activate below, which also restores a minimized window.
        /// </summary>
        private void ExecuteCommand(string args1, string args2)
        {
            if (IsHiddenPanelVisibility == Visibility.Visible)
            {
                return;
            }
            this.Activate();

            CommandLineInformation cmdLineInfo = new CommandLineInformation();
            cmdLineInfo.eAppWizardType = WizardType.WizardTypeNone;

            // A null second argument yields a one-element array, so ParseCommandParam sees one or
            // two parameters.
            var paras = new string[] { args1 };
            if (args2 != null)
            {
                paras = new string[] { args1, args2 };
            }
            cmdLineInfo.ParseCommandParam(paras);
            // Of the parsed results, only the "about" task status acts here, by showing the
            // splash; every other status has no effect in this method.
            if (BackItUp.Wizard.TaskStatus.TaskAbout == cmdLineInfo.eTaskStatus)
            {
                SplashHelper.Show(true);
            }
        }

        /// <summary>
        /// Calls Dispose(false), which in this class disposes nothing.
        /// </summary>
        ~MainWindow()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Because DataContext is MainWindowViewModel.Instance, this disposes that shared view
        /// model when it implements IDisposable, then disposes the page and suppresses the
        /// finalizer.
        /// </summary>
        public void Dispose()
        {
            IDisposable disposable = this.DataContext as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path (disposing true) releases _pageMain, and only when it is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_pageMain != null)
                {
                    _pageMain.Dispose();
                }
            }
        }
        #endregion

        #region data members

        private NavigationPage _pageMain;

        /// <summary>
        /// The last state sent to the taskbar, starting at NoProgress. UpdateProcessBar switches to
        /// Normal only from NoProgress, so repeated "ProgStart" messages send nothing new.
        /// </summary>
        TaskbarProgressBarState processBarState = TaskbarProgressBarState.NoProgress;
        private CustomTaskbarManager CustomTaskbarManager;

        private Mediator mediatorMessaging;

        /// <summary>
        /// timeClock_Elapsed shows its message only while this is true and clears it when it does.
        /// </summary>
        bool _isShowMessageBox = false;

        System.Timers.Timer timeClock;
        private delegate void DisplayMessageBoxDelegate(string title, string desc);
        private delegate void DisplayAboutBoxDelegate();
        private delegate void ExecuteCommandDelegate(string args1, string args2);
        public delegate void RefreshUserControlBackupSelectionDelegate(string filePath);
        private bool isContentCollectFinish;
        private bool isCollectStopping;
        private bool _isMaskVisible;

        #region Command operation
        /// <summary>
        /// Each command below is created on first read and the same instance is returned
        /// afterwards. Every can-execute method returns true, so all of them stay enabled.
        /// </summary>
        private DelegateCommand _autoBackupCommand;
        public ICommand AutoBackupCommand
        {
            get
            {
                if (this._autoBackupCommand == null)
                {
                    this._autoBackupCommand = new DelegateCommand(AutoBackup, CanAutoBackup);
                }
                return this._autoBackupCommand;
            }
        }


        /// <summary>
        /// A true answer from the RESTRICTION query is treated as restricted: the CONSUME query is
        /// made, its result is ignored, and the method returns with menus left open. Otherwise open
        /// menus are closed.
        /// </summary>
        private void AutoBackup()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);

                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanAutoBackup()
        {
            return true;
        }

        private DelegateCommand _backupFilesCommand;
        public ICommand BackupFilesCommand
        {
            get
            {
                if (this._backupFilesCommand == null)
                {
                    this._backupFilesCommand = new DelegateCommand(BackupFiles, CanBackupFiles);
                }
                return this._backupFilesCommand;
            }
        }
        /// <summary>
        /// Gated by the file-backup limitation, the same one OnBackupCategories uses.
        /// </summary>
        private void BackupFiles()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanBackupFiles()
        {
            return true;
        }

        private DelegateCommand _backupCategoriesCommand;
        public ICommand BackupCategoriesCommand
        {
            get
            {
                if (this._backupCategoriesCommand == null)
                {
                    this._backupCategoriesCommand = new DelegateCommand(OnBackupCategories, CanBackupCategories);
                }
                return this._backupCategoriesCommand;
            }
        }

        private void OnBackupCategories()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanBackupCategories()
        {
            return true;
        }

        private DelegateCommand _driveBackupCommand;
        public ICommand DriveBackupCommand
        {
            get
            {
                if (this._driveBackupCommand == null)
                {
                    this._driveBackupCommand = new DelegateCommand(DriveBackup, CanDriveBackup);
                }
                return this._driveBackupCommand;
            }
        }

        /// <summary>
        /// Gated by the drive-backup limitation, which OnCloning also uses.
        /// </summary>
        private void DriveBackup()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);

                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanDriveBackup()
        {
            return true;
        }

        private DelegateCommand _cloningCommand;
        public ICommand CloningCommand
        {
            get
            {
                if (this._cloningCommand == null)
                {
                    this._cloningCommand = new DelegateCommand(OnCloning, CanCloning);
                }
                return this._cloningCommand;
            }
        }

        private void OnCloning()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanCloning()
        {
            return true;
        }

        private DelegateCommand _selectSyncCommand;
        public System.Windows.Input.ICommand SelectSyncCommand
        {
            get
            {
                if (this._selectSyncCommand == null)
                {
                    this._selectSyncCommand = new DelegateCommand(OnSelectSync, CanSelectSync);
                }
                return this._selectSyncCommand;
            }
        }

        /// <summary>
        /// Has an empty body, so running SelectSyncCommand changes nothing.
        /// </summary>
        public void OnSelectSync()
        {
        }

        private bool CanSelectSync()
        {
            return true;
        }

        private DelegateCommand _createSyncCommand;
        public System.Windows.Input.ICommand CreateSyncCommand
        {
            get
            {
                if (this._createSyncCommand == null)
                {
                    this._createSyncCommand = new DelegateCommand(CreateSync, CanCreateSync);
                }
                return this._createSyncCommand;
            }
        }

        /// <summary>
        /// Gated by the syncing limitation, the same one IsWizardAllowed uses for Sync_CreateNew
        /// and CreateStandaloneSyncClient.
        /// </summary>
        public void CreateSync()
        {
            if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
            {
                App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                return;
            }
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanCreateSync()
        {
            return true;
        }

        private DelegateCommand _syncMyDesktopCommand;

        public System.Windows.Input.ICommand SyncMyDesktopCommand
        {
            get
            {
                if (this._syncMyDesktopCommand == null)
                {
                    this._syncMyDesktopCommand = new DelegateCommand(OnSyncMyDesktop, CanSyncMyDesktop);
                }
                return this._syncMyDesktopCommand;
            }
        }

        public void OnSyncMyDesktop()
        {
        }

        private bool CanSyncMyDesktop()
        {
            return true;
        }

        private DelegateCommand _syncMediaLibraryCommand;

        public System.Windows.Input.ICommand SyncMediaLibraryCommand
        {
            get
            {
                if (this._syncMediaLibraryCommand == null)
                {
                    this._syncMediaLibraryCommand = new DelegateCommand(OnSyncMediaLibrary, CanSyncMediaLibrary);
                }
                return this._syncMediaLibraryCommand;
            }
        }

        public void OnSyncMediaLibrary()
        {
        }

        private bool CanSyncMediaLibrary()
        {
            return true;
        }

        private DelegateCommand _selectManageAndRestoreCommand;

        public System.Windows.Input.ICommand SelectManageAndRestoreCommand
        {
            get
            {
                if (this._selectManageAndRestoreCommand == null)
                {
                    this._selectManageAndRestoreCommand = new DelegateCommand(OnSelectManageAndRestore, CanSelectManageAndRestore);
                }
                return this._selectManageAndRestoreCommand;
            }
        }

        public void OnSelectManageAndRestore()
        {
        }

        private bool CanSelectManageAndRestore()
        {
            return true;
        }

        private DelegateCommand _restoreBackupsCommand;
        public ICommand RestoreBackupsCommand
        {
            get
            {
                if (this._restoreBackupsCommand == null)
                {
                    this._restoreBackupsCommand = new DelegateCommand(OnRestoreBackups, CanRestoreBackups);
                }
                return this._restoreBackupsCommand;
            }
        }

        /// <summary>
        /// Closes menus with no license check, unlike the backup and sync commands.
        /// </summary>
        public void OnRestoreBackups()
        {
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private bool CanRestoreBackups()
        {
            return true;
        }

        private bool CanExecute()
        {
            return true;
        }

        public bool CanExecuteWithParameter(object parameter)
        {
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// Runs on every mouse move in the window and forwards the sender and arguments as an
        /// object[] to the "ControlPopMenuMessage" subscribers.
        /// </summary>
        private void WindowMain_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mediatorMessaging.NotifyColleagues<object[]>("ControlPopMenuMessage", new object[] { sender, e });
        }


        /// <summary>
        /// Reads UpdateCheck.xml from the engine's files folder and copies LatestVersion into
        /// CheckVersion and LastCheckedDate into LastCheckedDate. Only the children of the first
        /// element under &lt;UpdateCheck&gt; are scanned. It then asks the Settings wizard to open
        /// by setting App.Args, which StartWizard reads next.
        /// </summary>
        private void CheckIfDBAgentDiscoveredANewVersion()
        {
            try
            {
                string strFilePath = null;
                string xlmfilename = null;
                xlmfilename = "UpdateCheck.xml";

                string sFilesPath = BackItUp.App.NBPreferences.GetProperty(NB_PREFERENCES_PROPERTY_TYPE.NB_PREFERENCES_PROPERTY_FILES) as string;

                strFilePath = System.IO.Path.Combine(sFilesPath, xlmfilename);

                if (File.Exists(strFilePath) == true)
                {
                    XmlDocument doc = new XmlDocument();
                    // A null XmlResolver stops Load from fetching external resources such as DTDs.
                    doc.XmlResolver = null;
                    doc.Load(strFilePath);
                    // With no <UpdateCheck> root, SelectSingleNode returns null and the next line
                    // throws. The outer catch then ends the whole method silently, leaving
                    // App.Args unchanged.
                    XmlNode xlmnode = doc.SelectSingleNode(@"UpdateCheck");
                    if (null != xlmnode.ChildNodes)
                    {
                        XmlNodeList nodelist = xlmnode.ChildNodes;
                        if (null != nodelist[0].ChildNodes)
                        {
                            XmlNodeList nodelist1 = nodelist[0].ChildNodes;
                            int iCount = nodelist1.Count;
                            for (int i = 0; i < iCount; i++)
                            {
                                if (nodelist1[i].Name == @"LatestVersion")
                                {
                                    SettingsViewModel.Instance.UpdateSettings.CheckVersion = nodelist1[i].InnerText;
                                }

                                else if (nodelist1[i].Name == @"LastCheckedDate")
                                {
                                    // InnerXml keeps any markup inside the element, whereas
                                    // LatestVersion uses InnerText.
                                    SettingsViewModel.Instance.UpdateSettings.LastCheckedDate = nodelist1[i].InnerXml;
                                }
                            }

                        }
                    }
                }
                try
                {
                    // Copies IgnoreVersion and LatestVersion from the first update message, if
                    // present. A null or empty list throws here, and the inner catch swallows it,
                    // so the method still goes on to the version comparison.
                    if (SettingsViewModel.Instance.UpdateSettings.UpdateMsgs != null
                        && SettingsViewModel.Instance.UpdateSettings.UpdateMsgs.Count > 0)
                    {
                        if (SettingsViewModel.Instance.UpdateSettings.UpdateMsgs[0].IgnoreVersion != null)
                        {
                            SettingsViewModel.Instance.UpdateSettings.IgnoreVersion = SettingsViewModel.Instance.UpdateSettings.UpdateMsgs[0].IgnoreVersion;
                        }
                        if (SettingsViewModel.Instance.UpdateSettings.UpdateMsgs[0].LatestVersion != null)
                        {
                            SettingsViewModel.Instance.UpdateSettings.LatestVersion = SettingsViewModel.Instance.UpdateSettings.UpdateMsgs[0].LatestVersion;
                        }
                    }
                    else
                    {
                        throw new Exception("There has an error.");
                    }
                }

                catch (Exception) { }

                // Get current version from Registry
                SettingsViewModel.Instance.UpdateSettings.CurrentVersion = UtilityFunctions.GetCurrentVersionFromReg();
                // An empty registry value falls back to the executing assembly's version string.
                if (string.IsNullOrEmpty(SettingsViewModel.Instance.UpdateSettings.CurrentVersion))
                {
                    //get current if registry record not found
                    SettingsViewModel.Instance.UpdateSettings.CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                // The page opens when CompareVersion(CheckVersion, CurrentVersion) returns 1 and
                // no IgnoreVersion is set. If IgnoreVersion is set, it opens only when
                // IgnoreVersion differs from LatestVersion or CompareVersion(CheckVersion,
                // LatestVersion) also returns 1. With IgnoreVersion equal to LatestVersion, only
                // the second test can open it.
                if (SettingsViewModel.Instance.UpdateSettings.CheckVersion != null)
                {
                    int Compare = UtilityFunctions.CompareVersion(SettingsViewModel.Instance.UpdateSettings.CheckVersion, SettingsViewModel.Instance.UpdateSettings.CurrentVersion);
                    if (Compare == 1)
                    {
                        if (SettingsViewModel.Instance.UpdateSettings.IgnoreVersion == null)
                        {
                            App.Args = new string[] { "Wizard", "Dalvetia.Dashboard.Common.Settings" };
                        }
                        else if (SettingsViewModel.Instance.UpdateSettings.IgnoreVersion != null)
                        {
                            if (SettingsViewModel.Instance.UpdateSettings.IgnoreVersion != SettingsViewModel.Instance.UpdateSettings.LatestVersion
                                || Utilities.UtilityFunctions.CompareVersion(SettingsViewModel.Instance.UpdateSettings.CheckVersion, SettingsViewModel.Instance.UpdateSettings.LatestVersion) == 1)
                            {
                                App.Args = new string[] { "Wizard", "Dalvetia.Dashboard.Common.Settings" };
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Follows a "Wizard" request from App.Args, whether it came from the command line or from
        /// CheckIfDBAgentDiscoveredANewVersion. Any failure, such as a DataContext that is not a
        /// MainWindowViewModel, is swallowed.
        /// </summary>
        private void StartWizard()
        {
            try
            {
                if (null != App.Args)
                {
                    // The pattern is not anchored and its class also accepts '|', so "Wizard",
                    // "/wizard", "-Wizard" and "|Wizard" all match, as does any argument merely
                    // containing "wizard".
                    Match match = Regex.Match(App.Args[0], @"[/|\\|-]?Wizard", RegexOptions.IgnoreCase);

                    if (match.Success)
                    {
                        MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
                        ICommand command = vm.NavigateCommand;
                        // Navigation happens only with exactly two arguments; the second becomes
                        // the NavigateCommand parameter. For example, {"Wizard",
                        // "Dalvetia.Dashboard.Common.Settings"} navigates to that settings target.
                        if (2 == App.Args.Length)
                        {
                            command.Execute(App.Args[1]);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// At rendering tier 0 the custom transparent chrome is dropped for a standard bordered
        /// window: the title bar is hidden, and ResizeTopBar becomes a 1-pixel grey line. Otherwise
        /// the window gets its fixed 768x545 start size.
        /// </summary>
        private void AdjustLayoutForXPIssue()
        {
            if (0 == DashboardUtilityFunctions.RenderingTier())
            {
                this.gridTitleBar.Visibility = Visibility.Collapsed;
                this.AllowsTransparency = false;
                this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                this.Background = System.Windows.Media.Brushes.Transparent;
                // ResizeMode is assigned twice; only the final value, CanResize, takes effect.
                this.ResizeMode = System.Windows.ResizeMode.CanMinimize;
                this.ResizeMode = System.Windows.ResizeMode.CanResize;
                System.Windows.Media.SolidColorBrush backgroundBrush = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(227, 227, 227)
                    );
                ResizeTopBar.Background = backgroundBrush;
                ResizeTopBar.Height = 1.0;
            }
            else
            {
                this.Width = 768.0;
                this.Height = 545.0;
            }
        }

        /// <summary>
        /// Shows the box only when both title and description are non-empty, so a missing string
        /// resource shows nothing.
        /// </summary>
        private void PopupMessageBox(string title, string desc)
        {
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(desc))
            {
                CustomMessageBox.Show(desc, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the box is shown through
        /// Dispatcher.Invoke, which waits until PopupMessageBox returns. Clearing the flag first,
        /// detaching the handler and closing the timer keeps the message to a single showing.
        /// </summary>
        private void timeClock_Elapsed(Object source, System.Timers.ElapsedEventArgs e)
        {
            if (this._isShowMessageBox)
            {
                _isShowMessageBox = false;

                string strMessage = Utilities.UtilityFunctions.LoadString("IDS_FILES_SEL_ERR_SYNC_RESTORE");
                string title = App.AppTitle;

                timeClock.Elapsed -= new System.Timers.ElapsedEventHandler(timeClock_Elapsed);
                this.Dispatcher.Invoke(new DisplayMessageBoxDelegate(PopupMessageBox), title, strMessage);

                timeClock.Enabled = false;
                timeClock.Close();
            }
        }

        /// <summary>
        /// Moving the window or letting it lose focus closes any open menus.
        /// </summary>
        private void windowMain_LocationChanged(object sender, EventArgs e)
        {
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        private void windowMain_Deactivated(object sender, EventArgs e)
        {
            mediatorMessaging.NotifyColleagues<bool>("CloseMenuMessage", true);
        }

        /// <summary>
        /// A device chosen in the device list opens its settings page.
        /// </summary>
        private void listBoxDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Wraps sender and arguments in EventParameters so the devices view model's command
            // receives both.
            MainWindowViewModel.Instance.DevicesViewModel.SelectedChangeCmd.Execute(new EventParameters(sender, e));
        }

        /// <summary>
        /// Hides list buttons whose Tag is one of the four auto- or online-backup pages and leaves
        /// all others unchanged. The Tag must hold a WizardPage, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void customListItemButton_Loaded(object sender, RoutedEventArgs e)
        {
            ListItemButton li = sender as ListItemButton;
            if (li != null)
            {
                WizardPage page = (WizardPage)li.Tag;

                switch (page)
                {
                    case WizardPage.AutoBackup_Options:
                    case WizardPage.OnlineBackup_SelectData:
                    case WizardPage.OnlineBackup_LoginOnlineAccount:
                    case WizardPage.OnlineBackup_CreateOnlineAccount:
                        {
                            li.Visibility = Visibility.Collapsed;
                        }
                        break;
                    default:
                        {
                            break;
                        }
                }
            }
        }


        private void windowMain_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void windowMain_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void windowMain_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Declared without override, so it hides Window.Activate. Calls made through a Window
        /// reference skip the restore from Minimized, while calls on a MainWindow reference, like
        /// the one in ExecuteCommand, get it.
        /// </summary>
        public bool Activate()
        {
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }

            return base.Activate();
        }

        /// <summary>
        /// Adds WindowProc as a hook on this window's HwndSource, which is what lets it react to
        /// min/max sizing and device-change messages.
        /// </summary>
        private void windowMain_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Hands the frame to the navigation and shows the home page; then the running jobs'
        /// progress reaches the home page's tiles, and a new version found by the engine's
        /// agent, or the command line, opens its page.
        /// </summary>
        private void windowMain_Loaded(object sender, RoutedEventArgs e)
        {
            // The frame's NavigationService must be handed over before HomeCommand runs, since the
            // home page is navigated through it.
            MainWindowViewModel.Instance.NavigationService.NavigationService = framePages.NavigationService;
            MainWindowViewModel.Instance.HomeCommand.Execute(null);

            // Progress is subscribed only when the instance manager exposes the event interface.
            // BeginInvoke queues each update on this window's dispatcher without blocking the
            // sender.
            _IInstanceManagerEvents2_Event jobProgress = App.NBInstanceManager as _IInstanceManagerEvents2_Event;
            if (jobProgress != null)
            {
                jobProgress.SetRunningJobProgress += progress => Dispatcher.BeginInvoke(new Action(() => NBEngine_SetRunningJobProgress(progress)));
            }

            // Must precede StartWizard, because the update check may set App.Args to open the
            // Settings page, and StartWizard reads App.Args.
            CheckIfDBAgentDiscoveredANewVersion();
            StartWizard();

            // The drives there now are known; those plugged later are offered a sync plan, and
            // the NAS shares whose drive letters go are forgotten.
            DeviceManager.FindPluggedDrives();
            DeviceChanged += ShowPluggedDrives;
            DeviceChanged += DeviceManager.OnDeviceChanged;
            // The view models and the download folder of saved files follow the devices; the
            // folder goes to a drive there now when its own is gone.
            DeviceChanged += () => MainWindowViewModel.OnDeviceListChanged(false, null);
            DeviceChanged += SettingsViewModel.Instance.SaveSettings.WindowMain_DeviceChanged;
            // Run once at load so the download folder is checked against the devices present now,
            // before any change event arrives.
            SettingsViewModel.Instance.SaveSettings.UpdateDownLoadPath();
        }

        /// <summary>
        /// Keeps the settings and lets the window's resources go when the window closes.
        /// </summary>
        private void windowMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Settings are saved before Dispose, which disposes the shared view model.
            SettingsViewModel.Instance.Save();
            Dispose();
        }

        /// <summary>
        /// handled is never set and every case returns IntPtr.Zero, so WPF still processes each
        /// message after this hook sees it.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam,
            IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // WM_GETMINMAXINFO
                case 0x0024:
                    // Overrides the maximized position and size for the monitor nearest the
                    // window. For example, a 1920x1080 monitor with a 40-pixel taskbar at the
                    // bottom gives position 0,0 and size 1920x1040. A 60-pixel taskbar on the left
                    // gives position 60,0 and size 1860x1080.
                    User32API.MINMAXINFO mmi = (User32API.MINMAXINFO)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam,
                        typeof(User32API.MINMAXINFO));

                    // Adjust the maximized size and position to fit the work area 
                    // of the correct monitor
                    const int MONITOR_DEFAULTTONEAREST = 0x00000002;

                    IntPtr monitor = User32API.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

                    if (monitor != IntPtr.Zero)
                    {
                        User32API.MONITORINFO monitorInfo = new User32API.MONITORINFO();
                        User32API.GetMonitorInfo(monitor, monitorInfo);
                        User32API.RECT rcWorkArea = monitorInfo.rcWork;
                        User32API.RECT rcMonitorArea = monitorInfo.rcMonitor;
                        mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                        mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                        mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                        mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
                    }

                    // Writes the edited structure back into the buffer Windows passed in, which is
                    // how the new limits take effect.
                    System.Runtime.InteropServices.Marshal.StructureToPtr(mmi, lParam, true);
                    break;
                // WM_QUERYENDSESSION, WM_ENDSESSION
                case 0x0011:
                case 0x0016:
                    if (lParam.ToInt64() != 1)
                    {

                    }
                    break;
                // WM_DEVICECHANGE
                case 0x0219:
                    // DBT_DEVICEARRIVAL, DBT_DEVICEREMOVECOMPLETE
                    if (wParam.ToInt32() == 0x8000 || wParam.ToInt32() == 0x8004)
                    {
                        // Raised synchronously on the UI thread while the message is handled, so
                        // handlers run in the order windowMain_Loaded added them. The event is
                        // null until Loaded adds handlers.
                        if (DeviceChanged != null)
                            DeviceChanged();
                    }
                    break;
                // WM_NCHITTEST
                case 0x0084:
                    return (System.IntPtr)0;
            }

            return IntPtr.Zero;
        }

        #region Set & Get MaxHeight
        /// <summary>
        /// Caps MaxHeight one pixel under the virtual screen height, but only when the work area
        /// begins at x = 0.
        /// </summary>
        private void SetMaxHeight()
        {
            double x = SystemParameters.WorkArea.BottomLeft.X;
            if (x == 0)
            {
                this.MaxHeight = SystemParameters.VirtualScreenHeight - 1;
            }
        }

        #endregion

        /// <summary>
        /// Maps the wizard type to its license limitation. If RESTRICTION returns true, the CONSUME
        /// query is made and false is returned. For example, Backup_File checks the file-backup
        /// limitation, while unmapped types return true.
        /// </summary>
        private bool IsWizardAllowed(WizardType wizardType)
        {
            bool isAllowed = true;
            NB_LICENSE_LIMITATION_TYPE limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL;
            switch (wizardType)
            {
                case WizardType.Backup_Drive:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup;
                    break;
                case WizardType.Backup_File:
                case WizardType.Backup_Categories:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_FileBackup;
                    break;
                case WizardType.Sync_CreateNew:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing;
                    break;
                case WizardType.Restore_Drive:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_Restore;
                    break;
                case WizardType.Restore_File:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_FileBackup_Restore;
                    break;
                case WizardType.VerifyBackup:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Verify;
                    break;
                case WizardType.Backup_System:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_SystemBackup;
                    break;
                case WizardType.Restore_System:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_SystemRestore;
                    break;
                case WizardType.Create_BootableDisc:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_CreateDisasterRecoveryMedia;
                    break;
                case WizardType.CreateStandaloneSyncClient:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing;
                    break;
                case WizardType.Restore_FileAndDrive:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_DriveBackup_Restore;
                    break;
                case WizardType.StartLiveBackup:
                    limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_DriveBackup;
                    break;
                case WizardType.AutoBackup:
                    {
                        break;
                    }
                default:
                    {
                        limitation = NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL;
                        break;
                    }
            }
            if (NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_NULL != limitation)
            {
                bool bAllowed = App.NBEngine.IsFeatureAllowed(limitation, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION);
                // restricted
                if (bAllowed)
                {
                    isAllowed = false;
                    App.NBEngine.IsFeatureAllowed(limitation, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                }
            }

            // AutoBackup also needs the online-backup limitation to be advertised and not
            // restricted. A false ADVERTISEMENT answer refuses it without any CONSUME query.
            if (wizardType == WizardType.AutoBackup)
            {
                if (!App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT))
                {
                    isAllowed = false;
                }
                else
                {
                    if (App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_RESTRICTION))
                    {
                        isAllowed = false;
                        App.NBEngine.IsFeatureAllowed(NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Autobackup_OnlineBackup, NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_CONSUME);
                    }
                    else
                    {
                        isAllowed = true;
                    }
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Asks the engine to stop its contents process with a parameter of 0.
        /// </summary>
        public void CloseWaitWindow()
        {
            App.NBEngine.ExecuteQuery(QUERY_TYPE.QUERY_STOP_CONTENTS_PROCESS, 0);
        }

        /// <summary>
        /// Clamps the window to the primary work area. MinHeight and MinWidth are lowered first,
        /// because WPF would otherwise coerce a smaller Height or Width back up to the minimum.
        /// </summary>
        public void SetWindowSize()
        {
            int iWorkHeight, iWorkWidth;

            Rect rc = SystemParameters.WorkArea;
            iWorkHeight = (int)rc.Height;
            iWorkWidth = (int)SystemParameters.WorkArea.Width;

            if (iWorkHeight < this.MinHeight)
                MinHeight = iWorkHeight;
            if (iWorkWidth < this.MinWidth)
                MinWidth = iWorkWidth;

            // On Windows 7, a work area narrower than twice MinWidth halves the minimum: MinWidth
            // 700 on a 1280-wide area becomes 640.
            if (MS.WindowsAPICodePack.Internal.CoreHelpers.RunningOnWin7)
            {
                if (iWorkWidth < this.MinWidth * 2)
                    MinWidth = iWorkWidth / 2;
            }

            if (iWorkHeight < this.Height)
                Height = iWorkHeight;
            if (iWorkWidth < this.Width)
                Width = iWorkWidth;

            if (Top < 0)
                Top = 0;
            if (Left < 0)
                Left = 0;

            // Pulls the window back inside the work area. For example, Top 50 and Height 728 on a
            // 728-high area gives Top 0.
            if (Top + Height > iWorkHeight)
                Top = iWorkHeight - Height;
            if (Left + Width > iWorkWidth)
                Left = iWorkWidth - Width;
        }

        public void AddLanguageChangeEvent()
        {
        }

        public double TopMenuButtonWidth
        {
            get { return (double)this.GetValue(TopMenuButtonWidthProperty); }
            set { this.SetValue(TopMenuButtonWidthProperty, value); }
        }

        /// <summary>
        /// The bool parameter is ignored; the message alone sets the window state.
        /// </summary>
        [MediatorMessageSink("MainWinMinimizeMessage", ParameterType = typeof(bool))]
        public void MainWinMinimizeMessageSink(bool bSuc)
        {
            this.WindowState = WindowState.Minimized;
        }
        [MediatorMessageSink("MainWinNormalMessage", ParameterType = typeof(bool))]
        public void MainWinNormalMessageSink(bool bSuc)
        {
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Returns when either referenced object has been collected, and does nothing otherwise.
        /// </summary>
        private void RefreshUserControl(WeakReference weakRefHost, WeakReference weakRefNewUserControl)
        {
            if (!weakRefHost.IsAlive || !weakRefNewUserControl.IsAlive)
            {
                return;
            }
        }


        /// <summary>
        /// Expects a '?'-separated status with at least 8 fields, where field 2 names the event.
        /// "a?b?ProgStart?d?e?f?g?h" switches the taskbar to Normal, while shorter strings are
        /// ignored.
        /// </summary>
        public void NBEngine_SetJobStatus(string param)
        {
            string[] list = param.Split('?');
            if (list.Length >= 8)
            {
                UpdateProcessBar(list);
            }
        }

        /// <summary>
        /// "ProgStart" sets the Normal state only when coming from NoProgress. "ProgOver" resets
        /// the value to 0 of 100 and returns to NoProgress, and other event names change nothing.
        /// </summary>
        private void UpdateProcessBar(string[] para)
        {            
            switch (para[2])
            {
               case "ProgStart":
                    {
                        if (TaskbarManager.IsPlatformSupported && processBarState == TaskbarProgressBarState.NoProgress)
                        {
                            processBarState = TaskbarProgressBarState.Normal;
                            TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.Normal, CustomTaskbarManager.TaskbarWindowHandle);
                        }
                        break;
                    }
                case "ProgOver":
                    {
                        if (TaskbarManager.IsPlatformSupported)
                        {
                            TaskbarManager.Instance.SetProgressValue(0, 100, CustomTaskbarManager.TaskbarWindowHandle);
                            processBarState = TaskbarProgressBarState.NoProgress;
                            TaskbarManager.Instance.SetProgressState(TaskbarProgressBarState.NoProgress, CustomTaskbarManager.TaskbarWindowHandle);
                        }
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// Needs at least 6 '?'-separated fields, with field 1 parsed as the percentage.
        /// "j?42?c?d?e?f" refreshes the home page, while a value of 150 is ignored. A non-numeric
        /// field makes int.Parse throw FormatException on the dispatcher.
        /// </summary>
        private void NBEngine_SetRunningJobProgress(string args)
        {
            string[] list = args.Split('?');
            if (list.Length >= 6)
            {
                int progress = int.Parse(list[1]);
               
                if(progress >= 0 && progress <= 100)
                {
                    if (HomePageViewModel.Instance != null)
                        HomePageViewModel.Instance.RefreshStatus();
                }
            }
        }

        private void Min_Button_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Toggles WindowState directly without updating IsMax or rcnormal, so a later restore
        /// through borderNormal computes the position instead of restoring it.
        /// </summary>
        private void windowMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        /// <summary>
        /// Opens another MainWindow. Its Loaded handler adds a further set of handlers to the
        /// shared static DeviceChanged event.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = new MainWindow();
            main.Show();
        }


    }



}
