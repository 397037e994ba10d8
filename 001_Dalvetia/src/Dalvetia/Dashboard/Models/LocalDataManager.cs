/*
 * Keeps the signed-in user's name, token and email in one shared instance and mirrors them to
 * LocalUserData.xml under the roaming application data folder. Reading LocalUserData loads the
 * file once and caches the result in _localUserData, so later reads return the cached object
 * without touching disk. Assigning LocalUserData, directly or through UpdateLocalUserData,
 * replaces the cache and rewrites the whole file. File errors are logged rather than thrown. The
 * mobile backup plan list lives only in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using Dalvetia.Dashboard.NordeRix;

namespace Dalvetia.Dashboard.Models
{
    public class LocalDataManager
    {
        static LocalDataManager()
        {
        }

        /// <summary>
        /// In-memory list of backup plans; nothing in this class saves or loads it.
        /// </summary>
        List<MobileBackupPlanWrapper> _localMobileBackupPlans = new List<MobileBackupPlanWrapper>();

        public List<MobileBackupPlanWrapper> LocalMobileBackupPlans
        {
            get { return _localMobileBackupPlans; }
            set { _localMobileBackupPlans = value; }
        }


        private static LocalDataManager instance;
        private LocalUserData _localUserData;

        /// <summary>
        /// Creates the single instance on first access, and every later access returns the same
        /// object, so the cached user data is shared.
        /// </summary>
        public static LocalDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalDataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Copies only username, token and email into a fresh object and assigns it through the
        /// shared instance's setter, which also writes it to disk.
        /// </summary>
        public void UpdateLocalUserData(UserInfo info)
        {
            LocalUserData locUserData = new LocalUserData();
            locUserData.username = info.username;
            locUserData.token = info.token;
            locUserData.email = info.email;
            LocalDataManager.Instance.LocalUserData = locUserData;
        }

        /// <summary>
        /// 用户数据
        /// </summary>
        public LocalUserData LocalUserData
        {
            get
            {
                FileStream fileStream = null;
                string localAccountPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dalvetia\\Dalvetia Dashboard 2.0\\Users", "LocalUserData.xml");
                try
                {
                    CheckUserFolder();
                    // Only the first successful read touches disk; after that the cached object is
                    // returned even if the file changes.
                    if (_localUserData == null)
                    {
                        _localUserData = new LocalUserData();
                        XmlSerializer xmlSerializer = new XmlSerializer(_localUserData.GetType());
                        // With no file yet, an empty default object is written so the file exists
                        // for the next run.
                        if (!File.Exists(localAccountPath))
                        {
                            fileStream = new FileStream(localAccountPath, FileMode.Create);
                            xmlSerializer.Serialize(fileStream, _localUserData);
                        }
                        else
                        {
                            fileStream = new FileStream(localAccountPath, FileMode.Open);
                            // If deserializing fails, the exception is caught and the empty
                            // default created above stays cached.
                            _localUserData = (LocalUserData)xmlSerializer.Deserialize(fileStream);
                        }
                    }
                }
                catch (Exception e)
                {
                    Utilities.Log.Loger.WriteLine("Serialize Local User Data Error! {0}", e.Message);
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
                return _localUserData;
            }
            set
            {
                _localUserData = value;
                // value must not be null, because its GetType runs before the try, so a null would
                // throw out of the setter.
                XmlSerializer xmlSerializer = new XmlSerializer(_localUserData.GetType());
                FileStream fileStream = null;
                string localAccountPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dalvetia\\Dalvetia Dashboard 2.0\\Users", "LocalUserData.xml");
                try
                {
                    // FileMode.Create truncates any existing file, so each save replaces the whole
                    // document.
                    fileStream = new FileStream(localAccountPath, FileMode.Create);
                    xmlSerializer.Serialize(fileStream, _localUserData);
                }
                catch (Exception e)
                {
                    Utilities.Log.Loger.WriteLine("Serialize Local User Data Error! {0}", e.Message);
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
        }

        private static void CheckUserFolder()
        {
            string userFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dalvetia\\Dalvetia Dashboard 2.0\\Users") + System.IO.Path.DirectorySeparatorChar;
            if (!Directory.Exists(userFolder))
            {
                Directory.CreateDirectory(userFolder);
            }
        }       
    }
}
