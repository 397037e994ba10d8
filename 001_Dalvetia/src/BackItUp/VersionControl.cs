/*
 * Names for the built-in online autobackup, autorestore and autodelete jobs and for the local and
 * one-click backups: directory names, scheduler task names and job file names. Job file names are
 * the base name plus ".nji", passed through UtilityFunctions.GetUserNameWithJob. The info file
 * name is the base name plus ".nbi". AppendVersion adds the engine's version string to a name.
 */
using System.Linq;
using System.Text;
using BackItUp.Common;
using NBEngineLib;
using Utilities;

namespace BackItUp
{
    public static class VersionControl
    {
        #region Ellemex Fixed Values
        /// <summary>
        /// These constants serve as both task names and job file base names, so changing one
        /// renames both.
        /// </summary>
        public const string OnlineAutoRestore = "Online Autorestore";
        public const string OnlineAutoDelete = "Online Autodelete";
        public const string OnlineAutoBackupInfo = "AutobackupOnline";

        public const string localAutobackupDirectoryString = "Ellemex Autobackup";
        public const string oneClickBackupDirectoryString = "Ellemex LIVEBackup";
        public const string LocalBackupNbiDir = "Ellemex Local Autobackup data (do not delete)";
        #endregion

        /// <summary>
        /// Builds "Online Autobackup.nji" and then hands it to GetUserNameWithJob.
        /// </summary>
        public static string OnlineAutobackupJobFileName
        {
            get
            {
                return UtilityFunctions.GetUserNameWithJob(AppendExtension("Online Autobackup", ".nji"));
            }
        }

        public static string OnlineAutoBackupInfoFile
        {
            get
            {
                // Gives "AutobackupOnline.nbi"; unlike the job file names, it skips the user-name
                // step.
                return AppendExtension(OnlineAutoBackupInfo, ".nbi");
            }
        }

        public static string OnlineAutobackupTaskName
        {
            // A literal that differs from OnlineAutoBackupInfo ("AutobackupOnline").
            get { return "Online Autobackup"; }
        }

        public static string OnlineAutoRestoreJobFileName
        {
            get
            {
                return UtilityFunctions.GetUserNameWithJob(AppendExtension(OnlineAutoRestore, ".nji"));
               
            }
        }

        public static string OnlineAutoRestoreTaskName
        {
            get { return OnlineAutoRestore; }
        }

        public static string OnlineAutoDeleteJobFileName
        {
            get
            {
                return UtilityFunctions.GetUserNameWithJob(AppendExtension(OnlineAutoDelete, ".nji"));
                
            }
        }

        public static string OnlineAutoDeleteTaskName
        {
            get { return OnlineAutoDelete; }
        }


        public static string LocalAutobackupJobFileName
        {
            get
            {
                return UtilityFunctions.GetUserNameWithJob(AppendExtension("Local Autobackup", ".nji"));
            }
        }

        public static string LocalAutobackupTaskName
        {
            get { return "Local Autobackup"; }
        }


        public static string OneClickBackupJobFileName
        {
            get
            {
                // The one-click job file reuses the directory string as its base name.
                return UtilityFunctions.GetUserNameWithJob(AppendExtension(oneClickBackupDirectoryString,".nji"));

            }
        }

        public static string OneClickBackupTaskName
        {
            get { return oneClickBackupDirectoryString; }
        }

        public static string LocalAutobackupDirectory
        {
            get { return localAutobackupDirectoryString; }
        }

        public static string OneClickBackupDirectory
        {
            get { return oneClickBackupDirectoryString; }
        }

        /// <summary>
        /// App.NBEngine must implement IVersionControl; otherwise "as" yields null and the
        /// GetVersion call throws. The version is appended with no separator.
        /// </summary>
        public static string AppendVersion(string name)
        {
            IVersionControl version = App.NBEngine as IVersionControl;
            StringBuilder sb = new StringBuilder();
            sb.Append(name);
            sb.Append(version.GetVersion());
            return sb.ToString();

        }

        /// <summary>
        /// Plain concatenation, so the extension must include its leading dot.
        /// </summary>
        public static string AppendExtension(string name,string extension)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(name);
            sb.Append(extension);
            return sb.ToString();
        }
    }
}
