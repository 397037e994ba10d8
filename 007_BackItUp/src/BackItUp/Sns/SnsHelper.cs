/*
 * Collects helpers for the social-sharing code behind one shared instance. It maps MIME types to
 * file extensions, finds a file's extension by asking a COM metadata service for its MIME type and
 * then using that map, copies an online-services folder from the machine-wide application data
 * folder into the user's roaming one, and checks the network state through wininet. The map is
 * built once in the private constructor. The metadata factory is created on first use and then
 * reused. Exceptions caught inside the try blocks are logged and turned into a null or false
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace BackItUp.Sns
{
    /// <summary>
    /// 功能：提供一些PC SNS模块功能可能会用到的静态方法或字段
    /// </summary>
    public class SnsHelper
    {
        #region 获取网络状态
        /// <summary>
        /// Returns true when the system reports a connection and fills lpdwFlags with the
        /// INTERNET_CONNECTION_* bits that GetNetworkState tests.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out uint lpdwFlags, uint dwReserved);

        /// <summary>
        /// Bit values for the flags from InternetGetConnectedState. Each is tested with a bitwise
        /// AND, so several can be set at once; for example, 0x2 | 0x4 = 0x6 reads as both LAN and
        /// proxy.
        /// </summary>
        const long INTERNET_CONNECTION_MODEM = 0x1;
        const long INTERNET_CONNECTION_LAN = 0x2;
        const long INTERNET_CONNECTION_PROXY = 0x4;
        const long INTERNET_CONNECTION_MODEM_BUSY = 0x8;
        const long INTERNET_CONNECTION_CONFIGURED = 0x40;
        const long INTERNET_CONNECTION_OFFLINE = 0x20;
        const long INTERNET_RAS_INSTALLED = 0x10;
        # endregion

        /// <summary>
        /// Being private, the constructor runs only when Nested creates the single instance, so the
        /// table is filled once. Keys are MIME types compared case-sensitively by the default
        /// comparer. Values are one or more extensions joined by ';', and the first of them is what
        /// GetFileExtension returns.
        /// </summary>
        private SnsHelper()
        {
            // A duplicate key in this initializer would throw ArgumentException while the shared
            // instance is being built.
            extensionCollection = new Dictionary<string, string>(){
             //media type
                        {"dat", ".dat"},
                        {"image/psd", ".psd"},
						{"image/tiff", ".tif;.tiff"},
						{"image/gif", ".gif"},
						{"image/jpeg", ".jpg;.jpeg;.jpe;.jp2;.jif;.jfif;.pjpeg;.pjp"},
						{"image/bmp", ".bmp"},
						{"image/png", ".png"},
						{"image/pjpeg", ".pjpeg"},
						{"image/vnd.wap.wbmp", ".wbmp"},
						{"image/x-bmp", ".xbm"},
						{"application/iff", ".iff"},
						{"image/iff", ".iff"},
						{"image/x-iff", ".iff"},
						{"audio/mpeg", ".mp3"},
						{"audio/mod", ".mod"},
						{"audio/x-mod", ".mod"},
						{"audio/x-m4a", ".m4a"},
                        {"audio/x-wav", ".wav;.wave"},
						{"audio/wav", ".wav;.wave"},
						{"audio/vnd.wave", ".wav;.wave"},
						{"audio/x-aac", ".aac"},
						{"audio/x-ms-wma", ".wma"},
						{"audio/mp4", ".mp4"},
						{"audio/x-midi", ".mid;.midi"},
						{"audio/midi", ".mid;.midi"},
						{"audio/aiff", ".aif;.aiff"},
                        {"video/mpeg", ".mpg;.mp2;.mpe;.mpeg"},
						{"video/mpeg1", ".mp1"},
						{"video/mp1s", ".vob"},
                        {"video/mp4", ".mp4;.m4v"},
						{"video/mpeg4", ".mp4;.m4v"},
						{"video/mpeg4-generic", ".mp4;.m4v"},
                        {"video/x-ms-wmv", ".wmv"},
                        {"video/3gp", ".3gp;.3g2;.3gpp"},
						{"video/3g2", ".3gp;.3g2;.3gpp"},
						{"video/3gpp", ".3gp;.3g2;.3gpp"},
						{"video/3gpp2", ".3gp;.3g2;.3gpp"},
                        {"video/avi", ".avi"},
						{"video/x-ms-asf", ".asf"},
                        {"video/quicktime", ".mov;.qt;.moov;.qtm"},
						{"video/x-quicktime", ".mov;.qt;.moov;.qtm"},
						{"video/flv", ".flv"},
                        {"video/x-flv", ".flv"},
						{"video/x-dv", ".dv"},
						{"video/mp2t", ".mts;.m2ts"},
						{"video/vob", ".vob"},
						{"video/x-matroska", ".mkv"},
						{"video/ogg", ".ogv;.ogg;.ogm"},
						{"video/x-ogg", ".ogv;.ogg;.ogm"},
						{"video/divx", ".divx;.avi"},
                        {"video/xvid", ".xvid;.avi"},
						{"video/x-xvid", ".xvid;.avi"},
						{"application/vnd.ms-asf", ".asf"},
						{"application/ogg", ".ogm;.ogx;.ogv"},
						{"application/x-ogg", ".ogm;.ogx;.ogv"},
						{"video/mkv", ".mkv"},
						{"video/ogm", ".ogm"},
						{"video/rm", ".rm;.rmvb;.rmi;.rmb"},
						{"video/rmvs", ".rmvs"},
						{"video/mov", ".mov;.qt;.moov;.qtm"},
						{"video/qt", ".mov;.qt;.moov;.qtm"},
						{"video/x-msvideo", ".avi"},
						{"video/x-divx", ".divx;.avi"},
                        {"video/mpg", ".mpg"},
						{"video/mpv", ".mpv"},
						{"video/mp4v-es", ".mp4"},
						{"video/mpeg2", ".mpeg;.mpeg2;.mp2v"},
						{"video/x-m4a", ".m4a"},
						{"video/webm", ".webm"},
						{"video/tod", ".tod"},
						{"video/x-nsv", ".nsv"}
            };
        }

        /// <summary>
        /// Splits the table entry for mimeType on ';', so "image/tiff" gives [".tif", ".tiff"].
        /// Null or empty input, and any type missing from the table, give null.
        /// </summary>
        public string[] MimeTypeToExtensionMap(string mimeType)
        {
            string[] extensions = null;

            if (!string.IsNullOrEmpty(mimeType))
            {
                try
                {
                    // The indexer throws KeyNotFoundException for an unknown type; the catch below
                    // logs it and leaves extensions null.
                    string extensionStr = extensionCollection[mimeType];
                    extensions = extensionStr.Split(';');
                }
                catch (Exception e)
                {
                    Utilities.Log.Loger.WriteLine("SnsHelper.MimeTypeToExtensionMap ex {0}", e.ToString());
                }
            }

            return extensions;
        }


        /// <summary>
        /// Asks the metadata service for the file's MIME type and maps it to one extension; for
        /// example, a file reported as image/jpeg gives ".jpg". A missing file, a null metadata
        /// object, a non-string MimeType property, a caught exception or a type not in the table
        /// all end in null.
        /// </summary>
        public string GetFileExtension(string strFilePath)
        {
            string mediaType = string.Empty;            
            try
            {
                // The factory is kept in the field, so later calls reuse the same object.
                if (uriAccessFactory == null)
                {
                    uriAccessFactory = new NMDataServicesLib.NMDSUriAccessFactory();
                }

                if (File.Exists(strFilePath))
                {
#pragma warning disable CS0436 // The type 'NMCoFoundationLib.NMCFMediaObjectMetaData' in 'NmCfObjects.tlb' conflicts with the imported type 'NMCFMediaObjectMetaData' in 'NMCoFoundationLib'. Using the type defined in 'NmCfObjects.tlb'.
                    NMDataServicesLib.INMDSGetObjectMetaData getObjectMetaData = uriAccessFactory.OpenUriAs(strFilePath, "NMDS.Accessor.GetObjectMetaData");
#pragma warning restore CS0436 // The type 'NMCoFoundationLib.NMCFMediaObjectMetaData' in 'NmCfObjects.tlb' conflicts with the imported type 'NMCFMediaObjectMetaData' in 'NMCoFoundationLib'. Using the type defined in 'NmCfObjects.tlb'.
                    if (getObjectMetaData != null)
                    {
                        // The two metadata kinds are OR-ed into one flag mask and cast to uint for
                        // the call.
                        NMCoFoundationLib.INMCFMediaObjectMetaData mediaObjectMetaData = getObjectMetaData.GetObjectMetaData((uint)
                                                                                    (
                                                                                        NMCoFoundationLib.tagNMCFObjectMetaDataType.NMCF_MODM_GENERAL |
                                                                                        NMCoFoundationLib.tagNMCFObjectMetaDataType.NMCF_MODM_FILETYPE
                                                                                    )
                                                                                );
                        if (mediaObjectMetaData != null)
                        {
                            NMCoFoundationLib.INMCFPropertyContainer container = mediaObjectMetaData.GetGeneralMetaData();
                            // The 'as' cast leaves valueStr null when the property is not a string
                            // value, and then mediaType stays empty.
                            NMCoFoundationLib.INMCFPropertyValueString valueStr = container.GetProperty("NMDS.MetaData.MimeType") as NMCoFoundationLib.INMCFPropertyValueString;
                            if (valueStr != null)
                            {
                                mediaType = valueStr.Get();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine("SnsHelper.GetFileExtension ex {0}", e);
            }

            // This also runs after a caught exception. An empty mediaType makes
            // MimeTypeToExtensionMap return null without logging.
            string[] extensions = MimeTypeToExtensionMap(mediaType);

            if (extensions != null && extensions.Length > 0)
            {
                return extensions[0];
            }

            return null;
        }
        /// <summary>
        /// Returns false only when the bundle file is missing from the machine-wide application
        /// data folder. If the user's roaming copy already exists, nothing is copied. Otherwise the
        /// whole folder holding the file is copied over, and true is returned whatever the copy
        /// did, since CopyDir logs its exceptions instead of throwing.
        /// </summary>
        public bool CheckAndCopyConfigFile()
        {
            string tempConfigPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), COMMON_APP_DATA_ELLEMEX_ONLINE_FILE);
            string configPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), COMMON_APP_DATA_ELLEMEX_ONLINE_FILE);

            if (!File.Exists(tempConfigPath))
            {
                Utilities.Log.Loger.WriteLine("SnsHelper.CheckAndCopyConfigFile The online config file is missing, path:{0}", tempConfigPath); 
                return false;
            }

            // The presence of this one file stands for the whole folder, so other files in it are
            // not compared or refreshed.
            if (File.Exists(configPath))
                return true;

            string tempCommDatapath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), COMMON_APP_DATA_ELLEMEX_ONLINE_PATH);
            string commDatapath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), COMMON_APP_DATA_ELLEMEX_ONLINE_PATH);
            Utilities.Log.Loger.WriteLine("SnsHelper.CheckAndCopyConfigFile Copy config file From path:{0}", tempCommDatapath); 
            Utilities.Log.Loger.WriteLine("SnsHelper.CheckAndCopyConfigFile Copy config file to path:{0}", commDatapath); 

            CopyDir(tempCommDatapath, commDatapath);

            return true;
        }
        /// <summary>
        /// Recursively copies srcPath into aimPath, creating folders as needed and overwriting
        /// existing files. An exception stops the copy at the level where it occurs and is logged
        /// there, and entries already copied stay in place. A failure inside a nested call
        /// therefore lets the parent loop go on with its next entry.
        /// </summary>
        private void CopyDir(string srcPath, string aimPath)
        {
            try
            {
                // 检查目标目录是否以目录分割字符结束如果不是则添加之
                if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                    aimPath += Path.DirectorySeparatorChar;
                // 判断目标目录是否存在如果不存在则新建之
                if (!Directory.Exists(aimPath))
                    Directory.CreateDirectory(aimPath);
                // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
                string[] fileList = Directory.GetFileSystemEntries(srcPath);
                //遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    //先当作目录处理如果存在这个目录就递归Copy该目录下面的文件
                    if (Directory.Exists(file))
                        CopyDir(file, aimPath + Path.GetFileName(file));
                    //否则直接Copy文件
                    else
                        File.Copy(file, aimPath + Path.GetFileName(file), true);
                }
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine("SnsHelper.CopyDir Copy config file Exception: {0}", e.ToString());
            }
        }

        #region Private Properties
        /// <summary>
        /// Both paths are relative to a special folder root. The file lies inside the folder
        /// constant, which is why copying that folder brings the file across.
        /// </summary>
        private const string COMMON_APP_DATA_ELLEMEX_ONLINE_FILE = @"Ellemex\Ellemex 11\OnlineServices\cabundle.crt";
        private const string COMMON_APP_DATA_ELLEMEX_ONLINE_PATH = @"Ellemex\Ellemex 11\OnlineServices";

        #endregion

        #region Public properties
        
        public const string PROPERTY_YOUTUBE_CLIENT_ID = "YouTube.Client.Id";
        public const string PROPERTY_YOUTUBE_CLIEN_SECRET = "YouTube.Client.Secret";

        public const string PROPERTY_YOUTUBE_CLIENT_ID_CODE = "YOUR_YOUTUBE_CLIENT_ID";
        public const string PROPERTY_YOUTUBE_CLIEN_SECRET_CODE = "YOUR_YOUTUBE_CLIENT_SECRET";
        
        public const string PROPERTY_FLICKR_API_KEY = "Flickr.Api.Key";
        public const string PROPERTY_FLICKR_API_KEY_CODE = "YOUR_FLICKR_API_KEY";

        public const string PROPERTY_FLICKR_API_SECRET = "Flickr.Api.Secret";
        public const string PROPERTY_FLICKR_API_SECRET_CODE = "YOUR_FLICKR_API_SECRET";

        public const string PROPERTY_FACEBOOK_API_ID = "FaceBook.App.Id";
        public const string PROPERTY_FACEBOOK_API_ID_CODE = "YOUR_FACEBOOK_APP_ID";

        public const string PROPERTY_FACEBOOK_API_SECRET = "FaceBook.App.Secret";
        public const string PROPERTY_FACEBOOK_API_SECRET_CODE = "YOUR_FACEBOOK_APP_SECRET";

        #endregion

        #region Fields
        DateTime utc1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Dictionary<string, string> extensionCollection;
        /// <summary>
        /// Left null until GetFileExtension first needs it.
        /// </summary>
        NMDataServicesLib.INMDSUriAccessFactory uriAccessFactory;
        #endregion

        #region Static Property
        /// <summary>
        /// Every call returns the same object, held by Nested.
        /// </summary>
        public static SnsHelper Instance { get { return Nested.instance; } }

        /// <summary>
        /// Check network state
        /// </summary>
        /// <returns>true->Network connection OK</returns>
        public bool GetNetworkState()
        {
            uint connectState = 0;
            bool retStatus = false;
            string remarks = "";

            // The return value alone decides the result, and the flag bits only shape the remarks
            // text; for example, a true return with flags 0x2 gives "Network connection OK! LAN
            // mode."
            if (InternetGetConnectedState(out connectState, 0))
            {
                retStatus = true;
                remarks = "Network connection OK!";
            }
            else
            {
                retStatus = false;
                remarks = "Network connection is unavailable!";
            }

            if ((connectState & INTERNET_CONNECTION_OFFLINE) > 0) remarks += " OFFLINE: Local Network is Offline.";
            if ((connectState & INTERNET_CONNECTION_MODEM) > 0) remarks += " Modem mode.";
            if ((connectState & INTERNET_CONNECTION_LAN) > 0) remarks += " LAN mode.";
            if ((connectState & INTERNET_CONNECTION_PROXY) > 0) remarks += " a Proxy.";
            if ((connectState & INTERNET_CONNECTION_MODEM_BUSY) > 0) remarks += " Modem, but modem is busy.";

            return retStatus;
        }
            

        #endregion
        /// <summary>
        /// The static readonly field lets the runtime build the instance once, thread-safely, when
        /// this type is initialized.
        /// </summary>
        private class Nested
        {
            internal static readonly SnsHelper instance = new SnsHelper();
        }
    }
}
