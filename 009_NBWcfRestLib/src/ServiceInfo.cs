/*
 * Carries chunk and message size limits that are serialized to clients as a data contract. It also
 * wraps the persisted application settings for the target folder, a hidden temp subfolder and a
 * serial number. BasePath and TempPath read the settings again on every access, so they follow any
 * later SetTargetPath call. The setters save the settings immediately.
 */
namespace NBWcfRestLib
{
    using System.IO;
    using System.Runtime.Serialization;

    [DataContract]
    public class ServiceInfo
    {
        #region Common Members

        /// <summary>
        /// These strings are the serialized member names clients receive, so changing them changes
        /// the wire format.
        /// </summary>
        private const string DataMemberName_MaxChunkSize = @"max_chunk_size";
        private const string DataMemberName_MaxMessageSize = @"max_message_size";

        [DataMember(Name = DataMemberName_MaxChunkSize)]
        public int MaxChunkSize { get; private set; }

        [DataMember(Name = DataMemberName_MaxMessageSize)]
        public int MaxMessageSize { get; private set; }

        #endregion

        #region Default Class

        private const string DefaultTempFolderName = ".cache";

        /// <summary>
        /// The limits are fixed from Constant when the object is built; the private setters leave
        /// only this constructor and the serializer able to set them.
        /// </summary>
        public ServiceInfo()
        {
            this.MaxChunkSize = Constant.MaxChunkSize;
            this.MaxMessageSize = Constant.MaxMessageSize;
        }

        #endregion

        #region public support functions

        internal string BasePath
        {
            get { return GetTargetPath(); }
        }

        internal string TempPath
        {
            get
            {
                // For example, with BasePath "D:\Backup" and the default folder name, the result
                // is "D:\Backup\.cache". With an empty BasePath the result is an empty string:
                // Directory.Exists returns false for it, CreateDirectory throws, the catch
                // swallows the error, and the empty string is returned.
                var tmpPath = string.IsNullOrEmpty(BasePath) ? string.Empty : Path.Combine(BasePath, this.TempFolderName);

                if (!Directory.Exists(tmpPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tmpPath);
                        // If creation succeeds but setting the attribute fails, the error is also
                        // swallowed, so the folder can exist without being hidden.
                        File.SetAttributes(tmpPath, FileAttributes.Hidden);
                    }
                    catch (System.Exception)
                    {
                        // Temp folder creation error is not a critical error, so it is ignored.
                    }
                }

                return tmpPath;
            }
        }        

        internal string TempFolderName
        {
            get
            {
                var tmpFolderName = Properties.WifiService.Default.TempFolderName;
                // A null or empty setting falls back to ".cache", so TempPath always has a folder
                // name to combine.
                return string.IsNullOrEmpty(tmpFolderName) ? ServiceInfo.DefaultTempFolderName : tmpFolderName;
            }
        }

        #endregion

        #region Property Accessor Functions - HDD choice web page

        internal static string GetTargetPath()
        {
            return Properties.WifiService.Default.TargetPath;
        }

        internal static void SetTargetPath(string targetPath)
        {
            // A null or empty path is ignored completely: no folder is created and the stored
            // setting keeps its previous value. The directory is created before the setting
            // changes, so a creation error throws and nothing is saved.
            if (!string.IsNullOrEmpty(targetPath))
            {
                if (Directory.Exists(targetPath) == false)
                {
                    Directory.CreateDirectory(targetPath);
                }

                Properties.WifiService.Default.TargetPath = targetPath;
                Properties.WifiService.Default.Save();
            }
        }

        internal static void SetTargetPath(string targetPath, string dasSerialNum)
        {
            // The serial number is stored even when the path argument is empty and the call above
            // does nothing. When a path is set, Save runs twice.
            SetTargetPath(targetPath);

            Properties.WifiService.Default.DasSerialNum = dasSerialNum;
            Properties.WifiService.Default.Save();
        }

        internal static void SetDasSerialNum(string dasSerialNum)
        {
            Properties.WifiService.Default.DasSerialNum = dasSerialNum;
            Properties.WifiService.Default.Save();
        }

        internal static string GetDasSerialNum()
        {
            return Properties.WifiService.Default.DasSerialNum;
        }

        #endregion
    }
}
