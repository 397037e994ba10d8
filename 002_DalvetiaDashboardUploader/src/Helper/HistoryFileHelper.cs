/*
 * Builds per-site paths and keeps three kinds of per-site XML state on disk: download history
 * records, paused tasks and the latest upload or download time. The last two each have separate
 * upload and download files. Every Save method first calls its Load counterpart, changes or
 * appends to the loaded object, then overwrites the whole file with XmlSerializer. Load methods
 * delete a file they cannot deserialize and fall back to a fresh object. Every path method repeats
 * the same site-to-folder switch, and an unrecognised site yields an empty service name.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;


using Dalvetia.Dashboard.Contract.DataItem;

using BackItUp.Sns;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    public class HistoryFileHelper
    {
        /// <summary>
        /// Evaluated on every access rather than cached, so each path built here uses the current
        /// setting.
        /// </summary>
        public static string MyOnlineDocumentsPath
        {
            get { return SnsSettingHelper.GetMyOnlineDocumentsPath(); }

        }

        /// <summary>
        /// These site names serve as folder names and as XML file-name prefixes; each path method's
        /// switch picks one, and MyEllemex maps to MYNERO.
        /// </summary>
        private const string FLICKR = "Flickr";
        private const string FACEBOOK = "Facebook";
        private const string MYNERO = "MyEllemex";

        private const string YOUTUBE = "YouTube";
        private const string MYSPACE = "MySpace";
        public const string FACEBOOK_MY_VIDEOS_PATH = "My Videos";
        public static string GetDownloadPath(SnsSite site, string loggedinUserName)
        {
            string service = string.Empty;



            switch (site)
            {
                case SnsSite.Facebook:
                    service = FACEBOOK;
                    break;
                case SnsSite.Flickr:
                    service = FLICKR;
                    break;
                case SnsSite.MyEllemex:
                    service = MYNERO;
                    break;
                case SnsSite.MySpace:
                    service = MYSPACE;
                    break;
                case SnsSite.Youtube:
                    service = YOUTUBE;
                    break;
                // An unrecognised site leaves service empty, so the result sits directly under the
                // online documents root.
                default:
                    break;
            }

            return Path.Combine(MyOnlineDocumentsPath, service, GetFixedFileName(loggedinUserName));
        }
        #region Downlaod Histor Record

        /// <summary>
        /// Names the user's config file as a sibling of the folder from GetDownloadPath: Facebook
        /// with "bob" gives root\Facebook\bob.xml next to root\Facebook\bob. Unlike the methods
        /// below, it creates no directory.
        /// </summary>
        public static string GetHistoryConfigFile(SnsSite site, string loggedinUserName)
        {
            string service = string.Empty;


            switch (site)
            {
                case SnsSite.Facebook:
                    service = FACEBOOK;
                    break;
                case SnsSite.Flickr:
                    service = FLICKR;
                    break;
                case SnsSite.MyEllemex:
                    service = MYNERO;
                    break;
                case SnsSite.MySpace:
                    service = MYSPACE;
                    break;
                case SnsSite.Youtube:
                    service = YOUTUBE;
                    break;
                default:
                    break;
            }

            string fileName = GetFixedFileName(loggedinUserName) + ".xml";
            string filepath = Path.Combine(MyOnlineDocumentsPath, service);

            return Path.Combine(filepath, fileName);
        }

        /// <summary>
        /// Escaped so regex metacharacters among the invalid characters, such as '\', '*', '?' and
        /// '|', are taken literally inside the character class built next.
        /// </summary>
        private static string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
        /// <summary>
        /// The trailing '+' turns each run of invalid characters into a single underscore, so
        /// "a&lt;&gt;b" becomes "a_b".
        /// </summary>
        private static string invalidReStr = string.Format(@"[{0}]+", invalidChars);

        /// <summary>
        /// Null or empty input returns an empty string instead of throwing.
        /// </summary>
        public static string GetFixedFileName(string rawFileName)
        {
            if (!String.IsNullOrEmpty(rawFileName))
            {
                return Regex.Replace(rawFileName, invalidReStr, "_");
            }
            return String.Empty;
        }

        /// <summary>
        /// Truncates for display without sanitising: a 60-character name becomes its first 50
        /// characters plus "..." (53 in all). Names of 50 characters or fewer are returned
        /// unchanged.
        /// </summary>
        public static string GetFixedLongName(string rawFileName)
        {
            if (!String.IsNullOrEmpty(rawFileName))
            {
                string fixedName = rawFileName;
                if (fixedName.Length > 50)
                {
                    fixedName = fixedName.Substring(0, 50);
                    fixedName += "...";
                }
                return fixedName;
            }
            return String.Empty;
        }

        /// <summary>
        /// One file per site, shared by all users, named service + ".xml" (an unknown site gives
        /// ".xml"). The folder is created here so that a later StreamWriter can create the file.
        /// </summary>
        public static string GetHistoryRecordsFile(SnsSite site)
        {
            string service = string.Empty;


            switch (site)
            {
                case SnsSite.Facebook:
                    service = FACEBOOK;
                    break;
                case SnsSite.Flickr:
                    service = FLICKR;
                    break;
                case SnsSite.MyEllemex:
                    service = MYNERO;
                    break;
                case SnsSite.MySpace:
                    service = MYSPACE;
                    break;
                case SnsSite.Youtube:
                    service = YOUTUBE;
                    break;
                default:
                    break;
            }

            string fileName = service + ".xml";

            string filepath = SnsSettingHelper.SNSHistoryRecordPath;

            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }

            return Path.Combine(SnsSettingHelper.SNSHistoryRecordPath, fileName);
        }

        /// <summary>
        /// A missing file yields an empty HistoryRecords. A file that fails to parse is deleted,
        /// and the empty default is returned because the exception happens before hr is reassigned.
        /// A root element of another type makes the 'as' cast return null.
        /// </summary>
        public static HistoryRecords LoadHistoryRecords(SnsSite site)
        {
            string file = GetHistoryRecordsFile(site);

            HistoryRecords hr = new HistoryRecords();

            if (!File.Exists(file))
            {
                return hr;
            }

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(HistoryRecords));

                using (Stream reader = File.OpenRead(file))
                {
                    // Both the XmlReader and the underlying file stream are disposed by the using
                    // blocks, so the file is not left open when deletion runs in the catch.
                    using (XmlReader xReader = XmlReader.Create(reader))
                    {
                        Object obj = xs.Deserialize(xReader);

                        hr = obj as HistoryRecords;
                    }
                }
            }
            catch (Exception)
            {
                // if the file is of invalid format, delete it.
                File.Delete(file);
            }

            return hr;
        }

        /// <summary>
        /// Returns true even when there was nothing to delete; an exception from File.Delete is not
        /// caught here and reaches the caller.
        /// </summary>
        public static bool CleanHistoryRecords(SnsSite site)
        {
            string file = GetHistoryRecordsFile(site);

            if (File.Exists(file))
            {
                File.Delete(file);
            }

            return true;
        }

        /// <summary>
        /// Appends one record and rewrites the file with the full list. If the existing file was
        /// corrupt, LoadHistoryRecords has already deleted it, so the new file holds only this
        /// record. Any serialisation or IO exception returns false.
        /// </summary>
        public static bool SaveHistoryRecords(SnsSite site, SnsCallback record)
        {
            string file = GetHistoryRecordsFile(site);

            HistoryRecords hr = LoadHistoryRecords(site);

            // This covers the null that LoadHistoryRecords returns when the deserialised object is
            // not a HistoryRecords.
            if (hr == null)
            {
                hr = new HistoryRecords();
            }

            hr.RecordsList.Add(record);

            bool bSave = false;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(HistoryRecords));

                // This StreamWriter constructor truncates any existing file, which is why the
                // whole list is serialised on each save.
                StreamWriter sr = new StreamWriter(file);

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
                // the default xsi and xsd declarations to the root element.
                ns.Add(string.Empty, string.Empty);

                xs.Serialize(sr, hr, ns);

                sr.Close();

                bSave = true;
            }
            catch (Exception)
            {
                bSave = false;
            }
            return bSave;
        }

        #endregion

        #region Paused Tasks
        /// <summary>
        /// Separate files per direction: a YouTube download gives YouTube_download.xml in
        /// SNSPauseTaskPath. The directory is created if it is missing.
        /// </summary>
        public static string GetPausedTaskFile(SnsSite site, bool isUpload)
        {
            string service = string.Empty;


            switch (site)
            {
                case SnsSite.Facebook:
                    service = FACEBOOK;
                    break;
                case SnsSite.Flickr:
                    service = FLICKR;
                    break;
                case SnsSite.MyEllemex:
                    service = MYNERO;
                    break;
                case SnsSite.MySpace:
                    service = MYSPACE;
                    break;
                case SnsSite.Youtube:
                    service = YOUTUBE;
                    break;
                default:
                    break;
            }

            string fileName = string.Empty;

            if (isUpload)
            {
                fileName = service + "_upload.xml";
            }
            else
            {
                fileName = service + "_download.xml";
            }

            string filepath = SnsSettingHelper.SNSPauseTaskPath;

            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }

            return Path.Combine(SnsSettingHelper.SNSPauseTaskPath, fileName);
        }

        #endregion

        #region LatestDateTime

        /// <summary>
        /// Uses the same file names as the paused-task files but in SNSLatestDateTimePath, so the
        /// two kinds of state are kept apart only by their folder.
        /// </summary>
        public static string GetLatestDateTimePathFile(SnsSite site, bool isUpload)
        {
            string service = string.Empty;


            switch (site)
            {
                case SnsSite.Facebook:
                    service = FACEBOOK;
                    break;
                case SnsSite.Flickr:
                    service = FLICKR;
                    break;
                case SnsSite.MyEllemex:
                    service = MYNERO;
                    break;
                case SnsSite.MySpace:
                    service = MYSPACE;
                    break;
                case SnsSite.Youtube:
                    service = YOUTUBE;
                    break;
                default:
                    break;
            }

            string fileName = string.Empty;

            if (isUpload)
            {
                fileName = service + "_upload.xml";
            }
            else
            {
                fileName = service + "_download.xml";
            }

            string filepath = SnsSettingHelper.SNSLatestDateTimePath;

            if (!Directory.Exists(filepath))
            {
                Directory.CreateDirectory(filepath);
            }

            return Path.Combine(SnsSettingHelper.SNSLatestDateTimePath, fileName);
        }

        /// <summary>
        /// Unlike the other loaders, this returns null when the file does not exist; callers such
        /// as SavePausedTasks must handle that.
        /// </summary>
        public static PausedTasksList LoadPausedTasks(SnsSite site, bool isUpload)
        {
            string file = GetPausedTaskFile(site, isUpload);


            // This object is what is returned after a parse failure deletes the file.
            PausedTasksList hr = new PausedTasksList();

            if (!File.Exists(file))
            {
                return null;
            }

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(PausedTasksList));

                using (Stream reader = File.OpenRead(file))
                {
                    using (XmlReader xReader = XmlReader.Create(reader))
                    {
                        Object obj = xs.Deserialize(xReader);

                        hr = obj as PausedTasksList;
                    }
                }
            }
            catch (Exception)
            {
                // if the file is of invalid format, delete it.
                File.Delete(file);
            }

            return hr;
        }

        public static bool CleanPausedTasks(SnsSite site, bool isUpload)
        {
            string file = GetPausedTaskFile(site, isUpload);

            if (File.Exists(file))
            {
                File.Delete(file);
            }

            return true;
        }

        /// <summary>
        /// Appends wti to the stored list and rewrites the file; no duplicate check is made, so
        /// saving the same item twice stores it twice.
        /// </summary>
        public static bool SavePausedTasks(SnsSite site, bool isUpload, WorkTaskItem wti)
        {
            string file = GetPausedTaskFile(site, isUpload);

            PausedTasksList pausedTaskList = LoadPausedTasks(site, isUpload);

            if (pausedTaskList == null)
            {
                pausedTaskList = new PausedTasksList();
            }

            pausedTaskList.WorkTaskItemList.Add(wti);

            bool bSave = false;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(PausedTasksList));

                StreamWriter sr = new StreamWriter(file);

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);

                xs.Serialize(sr, pausedTaskList, ns);

                sr.Close();

                bSave = true;
            }
            catch (Exception)
            {
                bSave = false;
            }
            return bSave;
        }




        /// <summary>
        /// A missing file yields Latest = DateTime.MinValue with IsUpload set, so any real
        /// timestamp compares as later. After a parse failure the file is deleted and a default
        /// object is returned, with IsUpload not set.
        /// </summary>
        public static LatestUploadDownloadTime LoadLatestDateTime(SnsSite site, bool isUpload)
        {
            string file = GetLatestDateTimePathFile(site, isUpload);

            LatestUploadDownloadTime hr = new LatestUploadDownloadTime();

            if (!File.Exists(file))
            {
                hr.Latest = DateTime.MinValue;
                hr.IsUpload = isUpload;
                return hr;
            }

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(LatestUploadDownloadTime));

                using (Stream reader = File.OpenRead(file))
                {
                    using (XmlReader xReader = XmlReader.Create(reader))
                    {
                        Object obj = xs.Deserialize(xReader);

                        hr = obj as LatestUploadDownloadTime;
                    }
                }
            }
            catch (Exception)
            {
                // if the file is of invalid format, delete it.
                File.Delete(file);
            }

            return hr;
        }

        /// <summary>
        /// Unlike the other Clean methods, this swallows delete errors and still returns true.
        /// </summary>
        public static bool CleanLatestDateTime(SnsSite site, bool isUpload)
        {
            string file = GetLatestDateTimePathFile(site, isUpload);

            if (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {

                }
            }

            return true;
        }

        /// <summary>
        /// The stored time is replaced, not compared: a dt earlier than the saved value still
        /// overwrites it.
        /// </summary>
        public static bool SaveLatestDateTime(SnsSite site, bool isUpload, DateTime dt)
        {
            string file = GetLatestDateTimePathFile(site, isUpload);

            LatestUploadDownloadTime hr = LoadLatestDateTime(site, isUpload);

            if (hr == null)
            {
                hr = new LatestUploadDownloadTime();
            }

            // IsUpload is set explicitly because the object loaded after a corrupt or mismatched
            // file does not carry it.
            hr.IsUpload = isUpload;

            hr.Latest = dt; bool bSave = false;

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(LatestUploadDownloadTime));

                StreamWriter sr = new StreamWriter(file);

                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);

                xs.Serialize(sr, hr, ns);

                sr.Close();

                bSave = true;
            }
            catch (Exception)
            {
                bSave = false;
            }
            return bSave;
        }
        #endregion
    }
}
