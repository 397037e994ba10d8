/*
 * Queues analytics screen views and events from any thread and sends them to a GoogleAnalytics
 * Tracker from one background thread. StartAnalyticsTrack must run first, because it creates the
 * shared queue and starts the worker. Until then, or after it returned early for an empty id,
 * TrackEvent and TrackPageView drop their items. Producers enqueue under a lock on the queue, and
 * the worker takes at most one item per half-second pass and forwards it to the tracker as a page
 * view or an event. Items whose CustomData exceeds the level given at start are dropped before
 * they reach the queue. The nested Screens, Action, Categories and Label classes hold prebuilt
 * screen items and string constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using GoogleAnalytics;

using Utilities;
using Utilities.Log;

namespace BackItUp.Common
{
    /// <summary>
    /// All state is static, so the whole process shares one worker thread, one queue and one level.
    /// </summary>
    public static class AnalyticsHelper
    {
        #region Thread

        /// <summary>
        /// Set by StartAnalyticsTrack and cleared by StopAnalyticsTrack; a non-null value is what
        /// makes a second start throw.
        /// </summary>
        private static Thread _thread;

        /// <summary>
        /// Shared between producers and the worker and used as their lock object; null means
        /// tracking is off, so the Track methods return without queuing.
        /// </summary>
        private static Queue<TrackItem> _trackItemQueue;

        /// <summary>
        /// Highest CustomData value that is still queued; items with a larger value are discarded.
        /// </summary>
        private static int _level;

        /// <summary>
        /// Kept from the start call and passed to the Tracker constructor.
        /// </summary>
        private static string _lang;

        /// <summary>
        /// Sets the level and language, builds the Tracker on the calling thread and then hands it
        /// to the worker, which is the only code that uses it afterwards.
        /// </summary>
        public static void StartAnalyticsTrack(string id, string domain, string cid, int iLevel, string lang="en-us")
        {
            // An empty id leaves the queue null, so every later Track call becomes a no-op.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            // Only one worker may run; StopAnalyticsTrack resets _thread, which lets this check
            // pass again.
            if (_thread != null)
            {
                throw new InvalidOperationException("Don't call StartAnalyticsTrack twice.");
            }

            // The string from GetCurrentVersionFromReg is passed to the Tracker; when it is empty,
            // the executing assembly's version string is used instead.
            string strInterval = UtilityFunctions.GetCurrentVersionFromReg();
            if (string.IsNullOrEmpty(strInterval))
            {
                strInterval = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            _level = iLevel;
            _lang = lang;

            // The queue is created before the thread starts, so the worker never sees a null queue
            // when its loop begins.
            _trackItemQueue = new Queue<TrackItem>();
            _thread = new Thread(AnalyticsTrackThread);
            
            // The tracker goes to the worker as the thread start argument instead of through a
            // static field.
            Tracker tracker = new Tracker(id, domain, strInterval, _lang, false) { CId = cid };
            _thread.Start(tracker);
            
            Loger.WriteLine(string.Format("AnalyticsHelper.StartAnalyticsTrack({0}, {1}, {2}.", id, domain, cid));
        }

        /// <summary>
        /// Does nothing when tracking was never started or has already been stopped.
        /// </summary>
        public static void StopAnalyticsTrack()
        {
            if (_thread != null)
            {
                // Abort raises ThreadAbortException inside the worker, which its outer catch logs
                // before the finally block reports and discards any items still pending.
                _thread.Abort();
                _thread = null;
            }
        }

        /// <summary>
        /// Polls the queue forever and runs until the thread is aborted or an exception escapes the
        /// loop.
        /// </summary>
        private static void AnalyticsTrackThread(object obj)
        {   
            Loger.WriteLine("AnalyticsHelper.AnalyticsTrackThread start");

            try
            {
                Tracker tracker = obj as Tracker;
                while (true)
                {
                    TrackItem screen = null;
                    // Only the dequeue is done under the lock, so producers are not blocked while
                    // the slower network call runs.
                    lock(_trackItemQueue)
                    {
                        if(_trackItemQueue.Count>0)
                        {
                            screen = _trackItemQueue.Dequeue();
                        }
                    }
                    // A null item means the queue was empty on this pass, and the loop simply
                    // sleeps again.
                    if(screen != null)
                    {
                        // A failure on one item is logged and the item is dropped, but the loop
                        // keeps going with the next one.
                        try
                        {
                            // Screen items go out as page views with only the title; all other
                            // items become events made from title, action, label and value.
                            if (screen.Type == TrackItem.TrackItemType.Sceen)
                            {
                                tracker.TrackPageView(screen.Title);
                            }
                            else
                            {
                                tracker.TrackEvent(screen.Title, screen.Action, screen.Label, screen.Value);
                            }
                        }
                        catch(Exception exp)
                        {
                            Loger.WriteLine(string.Format("AnalyticsHelper failed to send screen({0}, {1}) for an exception: {2}.",
                                screen.Title, screen.Type, exp.Message));
                        }

                        screen = null;
                    }

                    // Each pass handles at most one item, so the queue drains at about two items
                    // per second; for example, ten queued items take roughly five seconds to send.
                    Thread.Sleep(500);
                }
            }catch(Exception exp)
            {
                // Reached on abort or on any exception not caught per item, and only the message
                // is logged.
                Loger.WriteLine(string.Format("AnalyticsHelper.AnalyticsTrackThread got an exception: {0}.",
                        exp.Message));
            }
            finally
            {
                // Runs however the loop ended and writes each unsent item to the log.
                Loger.WriteLine("AnalyticsHelper.AnalyticsTrackThread exit");
                // When the queue is empty, the field is left as it is and nothing is logged.
                if(_trackItemQueue !=null && _trackItemQueue.Count>0)
                {
                    lock (_trackItemQueue)
                    {
                        Loger.WriteLine(string.Format("AnalyticsHelper, the following {0} items was pending:", _trackItemQueue.Count));
                        // This enumeration is inside the lock, so a producer enqueueing at the same
                        // moment waits until it finishes.
                        foreach (var screen in _trackItemQueue)
                        {
                            Loger.WriteLine(string.Format("AnalyticsHelper's ({0}) {1} was pending.", screen.Title, screen.Type));
                        }
                        _trackItemQueue.Clear();
                        // Setting the field to null makes later TrackEvent and TrackPageView calls
                        // return at their null check.
                        _trackItemQueue = null;
                    }
                }
            }
        }

        #endregion
        #region Trackers

        /// <summary>
        /// Holds one unit of work for the worker; its properties can be set only through the
        /// constructor.
        /// </summary>
        public class TrackItem
        {
            public TrackItemType Type { get; private set; }
            public string Title { get; private set; }
            public string Action { get; private set; }
            public string Label { get; private set; }
            public string Value { get; private set; }
            /// <summary>
            /// Compared against _level before queuing. Only items whose value is at or below the
            /// start level are kept.
            /// </summary>
            public int CustomData { get; private set; }

            /// <summary>
            /// The defaults give a screen item with CustomData 1, so new TrackItem("Home") is
            /// queued whenever the level is 1 or higher.
            /// </summary>
            public TrackItem(string title, int customData = 1, string action = "", string label = "", string value = "1", TrackItemType type=TrackItemType.Sceen)
            {
                Title = title;
                Action = action;
                Label = label;
                Value = value;
                CustomData = customData;
                Type = type;
            }

            public enum TrackItemType
            {
                Sceen, Event
            }
        }

        /// <summary>
        /// Builds an event item on the calling thread and queues it; the value string is passed to
        /// the tracker unchanged, and it defaults to "0" here but to "1" in the TrackItem
        /// constructor.
        /// </summary>
        public static void TrackEvent(string category, int customData = 1, string action="", string label="", string value="0")
        {
            // The field is read once into a local, so the null check and the lock use the same
            // object even if the worker sets the field to null between them.
            var queue = _trackItemQueue;
            if (queue == null)
            {
                return;
            }

            // With a start level of 2, customData 3 returns here, while 1 or 2 gets queued.
            if (customData > _level)
            {
                return;
            }

            lock(queue)
            {
                queue.Enqueue(new TrackItem(category, customData, action, label, value, TrackItem.TrackItemType.Event));
            }
            Loger.WriteLine(string.Format("AnalyticsHelper.TrackEvent({0}, {1})", category, action));
        }

        /// <summary>
        /// Queues the given instance itself, so the same Screens item can be queued many times.
        /// </summary>
        public static void TrackPageView(TrackItem screen)
        {
            var queue = _trackItemQueue;
            if (queue == null)
            {
                return;
            }

            // A null screen is ignored, and the same level rule as in TrackEvent applies.
            if (screen == null || screen.CustomData>_level)
            {
                return;
            }

            lock(queue)
            {
                queue.Enqueue(screen);
            }
            Loger.WriteLine(string.Format("AnalyticsHelper.TrackPageView({0})", screen.Title));
        }
        #endregion

        #region Screens
        /// <summary>
        /// Each entry is created once with the constructor defaults, which makes it a screen item
        /// with CustomData 1.
        /// </summary>
        public static class Screens
        {
            //virtual home
            public static TrackItem VHome = new TrackItem("Virtual Home");

            //home
            public static TrackItem Home = new TrackItem("Home");

            //Protect
            public static TrackItem Protect = new TrackItem("Protect Smart");

            public static TrackItem ProtectPlans = new TrackItem("Protect Plans");
            public static TrackItem ProtectSource = new TrackItem("Protect Source");
            public static TrackItem ProtectTarget = new TrackItem("Protect Target");
            public static TrackItem ProtectSchedule = new TrackItem("Protect Schedule");

            //Restore
            public static TrackItem RestorePlans = new TrackItem("Restore Plans");
            public static TrackItem RestoreFiles = new TrackItem("Restore Files");
            public static TrackItem RestoreTarget = new TrackItem("Restore Target");
            public static TrackItem RestoreProgress = new TrackItem("Restore Progress");


            //Mobile
            public static TrackItem MobileLogin = new TrackItem("Mobile Login");
            public static TrackItem MobileBackup = new TrackItem("Mobile Backup");
            public static TrackItem MobileAccount = new TrackItem("Mobile Account");
            public static TrackItem MobileAccountPassword = new TrackItem("Mobile Account Password");

            //Social
            public static TrackItem Social = new TrackItem("Social");
            public static TrackItem Share = new TrackItem("Share");
            public static TrackItem Save = new TrackItem("Save");

            public static TrackItem ShareFacebookFiles = new TrackItem("Share Facebook Files");
            public static TrackItem ShareFacebookAlbum = new TrackItem("Share Facebook Album");

            public static TrackItem ShareYoutubeFiles = new TrackItem("Share YouTube Files");
            public static TrackItem ShareYoutubeAlbum = new TrackItem("Share YouTube Album");

            public static TrackItem ShareFlickrFiles = new TrackItem("Share Flickr Files");
            public static TrackItem ShareFlickrAlbum = new TrackItem("Share Flickr Album");


            //DAS
            public static TrackItem DASInfo = new TrackItem("DAS Info");
            public static TrackItem DASManage = new TrackItem("DAS Manage");
            public static TrackItem DASSupport = new TrackItem("DAS Support");

            //NAS
            public static TrackItem NASInfo = new TrackItem("NAS Info");
            public static TrackItem NASManage = new TrackItem("NAS Manage");
            public static TrackItem NASSupport = new TrackItem("NAS Support");

            //Cloud
            public static TrackItem CloudInfo = new TrackItem("Cloud Info");
            public static TrackItem CloudManage = new TrackItem("Cloud Manage");
            public static TrackItem CloudSupport = new TrackItem("Cloud Support");

            //Settings
            public static TrackItem SettingsFeatures = new TrackItem("Settings Features");
            public static TrackItem SettingsLog = new TrackItem("Settings Log");
            public static TrackItem SettignUpdates = new TrackItem("Setting Updates");

            //Help
            public static TrackItem Help = new TrackItem("Help");

            //Smart Copy
            public static TrackItem SmartCopyHome = new TrackItem("Smart Copy Home");
            public static TrackItem SmartCopyPlans = new TrackItem("Smart Copy Plans");
            public static TrackItem SmartCopyNewPlan = new TrackItem("Smart Copy New Plan");
            public static TrackItem SmartCopyNewPlanSource = new TrackItem("Smart New Plan Source");
            public static TrackItem SmartCopyNewPlanTarget = new TrackItem("Smart New Plan Target");
        }
        #endregion

        #region Action
        /// <summary>
        /// String constants grouped under the name Action; they are plain strings and are not
        /// checked by any of the Track methods.
        /// </summary>
        public static class Action
        {
            public const string StartUp = "StartUp";
            public const string Exit = "Exit application";

            public const string Login = "Login";
            public const string Backup = "Backup";
            public const string Share = "Share";
            public const string Files = "Files";
            public const string Album = "Album";
            public const string OnlineDocuments = "Online Documents";
            public const string Facebook = "Facebook";
            public const string Flickr = "Flickr";
            public const string YouTube = "YouTube";

            public const string Info = "Info";
            public const string Manage = "Manage";
            public const string Features = "Features";
            public const string Updates = "Updates";
            public const string Support = "Click";

            public const string Smart = "Smart";
            public const string Source = "Source";
            public const string Target = "Target";
            public const string Schedule = "Schedule";
            public const string Plans = "Plans";

            public const string Progress = "Progress";
            public const string Status = "Status";

            public const string NewPlan = "New Plan";
            public const string Filters = "Filters";

            public const string Home = "Home";
        }

        /// <summary>
        /// String constants grouped under the name Categories; TrackEvent's first parameter is
        /// named category and becomes the item's Title.
        /// </summary>
        public static class Categories
        {
            public const string Application = "Application";
            public const string Mobile = "Mobile";
            public const string ShareFacebook = "Share Facebook";
            public const string ShareFlickr = "Share Flickr";
            public const string ShareYouTube = "Share YouTube";
            public const string Save = "Save";
            public const string DeviceDAS = "Device DAS";
            public const string DeviceNAS = "DeviceNAS";
            public const string Cloud = "Cloud";
            public const string Settings = "Settings";
            public const string Help = "Help";

            public const string Protect = "Protect";
            public const string ProtectPlan = "Protect Plan";

            public const string Restore = "Restore";

            public const string SmartCopy = "Smart Copy";
        }

        /// <summary>
        /// String constants grouped under the name Label, which fits TrackEvent's label parameter;
        /// the values are free text.
        /// </summary>
        public static class Label
        {
            /// <summary>
            /// The two StartUp labels tell a normal launch ("Normal") apart from a first launch
            /// ("First Time").
            /// </summary>
            public const string StartUp = "Normal";
            public const string StartUp1st = "First Time";

            public const string SignIn = "Sign in";
            public const string Register = "Register";
            public const string CreateAccount = "Create Account";
            public const string CancelRegistration = "Cancel Registration";
            public const string ForgotPassword = "Forgot password";

            public const string Refresh = "Refresh";
            public const string SignOut = "Sign out";

            public const string Start = "Start";
            public const string Pause = "Pause";
            public const string Resume = "Resume";
            public const string Cancel = "Cancel";
            public const string Create = "Create";

            public const string Share = "Share";
            public const string NewAlbum = "New Album";
            public const string ExistingAlbum = "Existing Album";

            public const string ViewOnlineDocuments = "View Online Documents";
            public const string MoveOnlineDocuments = "Move Online Documents";
            public const string EnableAutoSave = "Enable Auto Save";
            public const string DisableAutoSave = "Disable Auto Save";
            public const string ViewFiles = "View Files";
            

            public const string LEDOn = "LED On";
            public const string LEDOff = "LED Off";
            public const string OpenWebsite = "Open Website";
            public const string WebPortal = "Web Portal";
            public const string Upgrade = "Upgrade";
            
            public const string Edit = "Edit";
            public const string Language = "Language";

            public const string EnableProtect = "Enable Protect";
            public const string DisableProtect = "Disable Protect";

            public const string EnableSocial = "Enable Social";
            public const string DisableSocial = "Disable Social";

            public const string EnableFacebook = "Enable Facebook";
            public const string DisableFacebook = "Disable Facebook";

            public const string EnableFlickr = "Enable Flickr";
            public const string DisableFlickr = "Disable Flickr";

            public const string EnableYouTube = "Enable YouTube";
            public const string DisableYouTube = "Disable YouTube";

            public const string CheckforUpdate = "Check for Update";
            public const string DownloadAndInstall = "Download and Install";
            public const string CancelDownload = "Cancel Download";
            
            public const string UserManual = "User Manual";
            public const string CustomerSupport = "Customer Support";
            public const string ContactDalvetia = "Contact Dalvetia";


            public const string ProtectNow = "Protect Now";
            public const string NewProtectPlan = "New Protect Plan";
            public const string BackupNow = "Back up Now";
            public const string NewBackupPlan = "New Backup Plan";
            public const string ProtectLog = "Protect Log";
            public const string AssignNewDrive = "Assign new drive";

            public const string StopBackup = "Stop Backup";

            public const string Delete = "Delete";
            public const string SelectDeletingFiles = "Select Deleting Files";
            public const string ReallyDeleted = "Really Delete";

            /// <summary>
            /// These past-tense labels describe the outcome of an operation, while Start, Pause,
            /// Resume and Cancel above name the user's commands.
            /// </summary>
            public const string Started = "Started";
            public const string Paused = "Paused";
            public const string Halted = "Halted";
            public const string Resumed = "Resumed";
            public const string Canceled = "Canceled";
            public const string Succeed = "Succeed";
            public const string Failed = "Failed";
            
            public const string AllFiles = "All Files";
            public const string Personal = "Personal";
            public const string Documents = "Documents";
            public const string Music = "Music";
            public const string Pictures = "Pictures";
            public const string Photos = "Photos";
            public const string Videos = "Videos";
            public const string SelectFiles = "Select Files";

            public const string Snapshot = "Snapshot";
            public const string Monthly = "Monthly";
            public const string Weekly = "Weekly";
            public const string Daily = "Daily";
            public const string Hourly = "Hourly";
            public const string Continuously = "Continuously";

            public const string Searchbackups = "Search for backups";
            public const string ToOriginal = "To Original";
            public const string ToNewPath = "To New Path";
            public const string Restore = "Restore";
            public const string Finish = "Finish";

            public const string CopyNow = "Copy Now";
            public const string CustomSmartCopy = "Custom smart copy";
            public const string NewSmartCopyPlan = "New Smart Copy Plan";

            public const string SpecialFolder = "Special folder";
            public const string ChangeDefaultName = "Change default name";
        }
        #endregion
    }
}
