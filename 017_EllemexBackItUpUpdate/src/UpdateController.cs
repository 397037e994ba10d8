/*
 * Checks for a newer device-files package by downloading a profile from a given URI into a
 * temporary INI file and parsing it with ProfileParser. The constructor fixes the section name and
 * a file path that did not exist at construction time. Each check overwrites that file, parses it
 * again and keeps the last parsed item in a field. The WebClient is created on the first check and
 * reused afterwards.
 */
using System;
using System.Net;
using Utilities;
using System.ComponentModel;

using System.IO;


namespace Ellemex.BackItUp.Update
{
    public class UpdateController
    {

        /// <summary>
        /// Its single member's name becomes both the profile section that is read and the base name
        /// of the temporary file; inside this class it hides the namespace-level UpdateType.
        /// </summary>
        public enum UpdateType
        {
            Dalvetia_Windows = 0
        };

        #region inner fields

        private WebClient _webClient;

        private IUpdateItem _updateItemParsed;

        private ProfileParser _profileParser;

        private string _profileSectionName;

        private string _profilePath;

        #endregion

        #region constructors

        public UpdateController()
        {
            // The section name must be set before GetProfilePath, which builds the file name from
            // it.
            _profileSectionName = UpdateType.Dalvetia_Windows.ToString();
            _profilePath = GetProfilePath();
            _profileParser = new ProfileParser(_profilePath);
        }

        #endregion

        #region public interfaces

        /// <summary>
        /// Lets callers outside the assembly obtain the internal ProfileParser, seen only through
        /// IProfileParser.
        /// </summary>
        public static IProfileParser CreateProfileParser(string profilePath)
        {
            return new ProfileParser(profilePath);
        }

        /// <summary>
        /// Runs synchronously: download, parse, compare. bFoundNewVersion is true only when the
        /// package has a URL and CompareVersion ranks currentVersion before LatestVersion.
        /// </summary>
        public IUpdateItem RunCheckForUpdatesAsync(Uri uri, string currentVersion, out bool bFoundNewVersion)
        {
            bool bFoundNewerVersion = false;

            try
            {
                if (null == _webClient)
                {
                    _webClient = new WebClient();
                    _webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(OnAsyncCompleted);
                }

                // Overwrites the temporary profile on every call, so the parse below reads this
                // download.
                _webClient.DownloadFile(uri, _profilePath);

                _updateItemParsed = _profileParser.ParseForDeviceFileSection(_profileSectionName, currentVersion);

                if (_updateItemParsed == null)
                {
                    // Caught by the general handler below, so a missing profile ends with the flag
                    // false and a null result.
                    throw new OperationCanceledException("Configuration information not found.");
                }

                if (!string.IsNullOrEmpty(_updateItemParsed.Url)
                    && UtilityFunctions.CompareVersion(currentVersion, _updateItemParsed.LatestVersion) < 0)
                {
                    bFoundNewerVersion = true;
                }
                else
                {
                    bFoundNewerVersion = false;
                }
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }


            // Any caught failure leaves the flag false and returns whatever _updateItemParsed
            // held: null on a failed first call, or the previous check's item if the download
            // failed.
            bFoundNewVersion = bFoundNewerVersion;

            return _updateItemParsed;
        }

        private void OnAsyncCompleted(object sender, AsyncCompletedEventArgs e)
        {
   
        }



        #endregion

        #region private functions

        /// <summary>
        /// Gives Path.GetTempPath() + "Dalvetia_Windows.ini" unless that file exists, then tries
        /// "&lt;guid&gt;.Dalvetia_Windows.ini" names until one does not exist; the file is not
        /// created here.
        /// </summary>
        private string GetProfilePath()
        {
            string strTempDir = Path.GetTempPath();
            string path = strTempDir + _profileSectionName + ".ini";
            while (File.Exists(path))
            {
                path = strTempDir
                    + Guid.NewGuid().ToString()
                    + "."
                    + _profileSectionName
                    + ".ini";
            }

            return path;
        }


        #endregion



    }
}
