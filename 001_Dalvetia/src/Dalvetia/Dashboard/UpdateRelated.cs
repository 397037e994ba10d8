/*
 * Downloads, caches and reads localized release notes for an update. PrepareAllReleaseNotes
 * decides from the cached version folders whether a newer version is offered, clears that
 * version's folder, stores the URL and version in static fields, then downloads a zip to the cache
 * root and extracts it into a folder named after the version. GetLocalCurrentReleaseNote reads the
 * culture's text file from that folder once and keeps it in a static cache.
 * PrepareCurrentReleaseNote instead fetches a culture-specific text file from the server and
 * writes it into the same version folder. Every cache path holds %Appdata% and is expanded before
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using Dalvetia.Dashboard.FileExplorer;
using Ellemex.BackItUp.ViewModels;

namespace Dalvetia.Dashboard
{
    #region Release note related

    /// <summary>
    /// Pairs a three-letter code, stored in Culture, with a culture name such as zh-CN, stored in
    /// LangCode.
    /// </summary>
    public class LanguageCode
    {
        public LanguageCode(string culture, string langCode)
        {
            Culture = culture;
            LangCode = langCode;
        }
        public string LangCode
        {
            get;
            set;
        }
        public string Culture
        {
            get;
            set;
        }
    }
    public class UpdateRelatedLanguageHelper
    {
        /// <summary>
        /// The key is written as the first line of each cached text file and skipped when a file is
        /// read back.
        /// </summary>
        private const string ReleaseNotesKey = "IDS_SETTING_RELEASE_NOTE";
        /// <summary>
        /// Set by PrepareAllReleaseNotes and PrepareCurrentReleaseNote; PrepareReleaseNotes and
        /// ReadServerLanguage read it, so it must be set before they run.
        /// </summary>
        private static string ReleaseNotesURL = string.Empty;
        /// <summary>
        /// Cache of the last note read or downloaded; once non-empty, GetLocalCurrentReleaseNote
        /// returns it without reading disk again, whatever version is passed.
        /// </summary>
        private static string ReleaseNotes = string.Empty;
        private static string LatestVersion = string.Empty;
        /// <summary>
        /// Ends with a backslash, so a version name appends directly; ExpandEnvironmentVariables
        /// resolves %Appdata% before each file-system call.
        /// </summary>
        private static string LanguageCachePath = @"%Appdata%\Dalvetia\Dalvetia Dashboard 2.0\Cache\ReleaseNote\";
        /// <summary>
        /// Twelve pairs of three-letter code and culture name.
        /// </summary>
        private static readonly LanguageCode[] LanguageCodeList = {
                                                       new LanguageCode("CHS" , "zh-CN"),
                                                       new LanguageCode("CHT" , "zh-TW"),
                                                       new LanguageCode("DEU" , "de-DE"),
                                                       new LanguageCode("ENG" , "en-US"),
                                                       new LanguageCode("ESP" , "es-ES"),
                                                       new LanguageCode("FRA" , "fr-FR"),
                                                       new LanguageCode("ITA" , "it-IT"),
                                                       new LanguageCode("JPN" , "ja-JP"),
                                                       new LanguageCode("KOR" , "ko-KR"),
                                                       new LanguageCode("NLD" , "nl-NL"),
                                                       new LanguageCode("PTB" , "pt-BR"),
                                                       new LanguageCode("RUS" , "ru-RU")
                                                   };

        /// <summary>
        /// Works only when a newer version is offered. The folder for latestVersion is removed
        /// before any download so extraction starts from an empty folder; WebClient errors from
        /// DownloadData propagate to the caller.
        /// </summary>
        public static void PrepareAllReleaseNotes(string releaseNotesURL, string latestVersion)
        {
            if (IsToPrepareFromServer(latestVersion))
            {
                DeleteOldReleaseNotes(latestVersion);
                ReleaseNotesURL = releaseNotesURL;
                LatestVersion = latestVersion;
                // An empty URL or version stops here, after the old folder was already deleted.
                if (!string.IsNullOrEmpty(ReleaseNotesURL) && !string.IsNullOrEmpty(LatestVersion))
                {
                    PrepareReleaseNotes();
                }
            }
        }

        /// <summary>
        /// Reads the file only while the static cache is empty, then trims. ReadLocalLanguage
        /// appends each line with AppendLine, so the text ends in a newline; the three trims strip
        /// whitespace (an empty trim array means whitespace), then \r and \n characters, then
        /// whitespace again. For example "Fixes\r\n\r\n" becomes "Fixes". If the file is missing,
        /// ReleaseNotes stays empty and an empty string is returned.
        /// </summary>
        public static string GetLocalCurrentReleaseNote(string latestVersion)
        {
            if (string.IsNullOrEmpty(ReleaseNotes))
            {
                ReadLocalLanguage(latestVersion, ReleaseNotesKey, ref ReleaseNotes);
            }
            //remove tailing \r\n\r\n for string WPF automatic prompt ,make it debundge for display
            ReleaseNotes = ReleaseNotes.TrimEnd(new char[] { });
            ReleaseNotes = ReleaseNotes.TrimEnd(System.Environment.NewLine.ToCharArray());
            ReleaseNotes = ReleaseNotes.TrimEnd(new char[] { });
            return ReleaseNotes;
        }

        /// <summary>
        /// When no newer version is offered, falls back to the local cache. Otherwise it downloads
        /// the note for the application's UI culture, overwrites the static cache and writes the
        /// file &lt;version&gt;\&lt;culture&gt;.txt. If no server file is found, value stays empty,
        /// an empty string is returned and the cache is left unchanged.
        /// </summary>
        private static string PrepareCurrentReleaseNote(string releaseNotesURL, string latestVersion)
        {
            if (!IsToPrepareFromServer(latestVersion))
            {
                return GetLocalCurrentReleaseNote(latestVersion);
            }

            //prepare from server.
            ReleaseNotesURL = releaseNotesURL;
            string value = string.Empty;
            if (ReadServerLanguage(ref value))
            {
                // update the release note cache.
                ReleaseNotes = value;
                // The file name uses the application's UI culture, the same name
                // ReadServerLanguage uses to build the URL.
                string key = Ellemex.Framework.Wpf.EllemexApplication.CurrentApp.UICulture.Name;
                WriteLanguageString(latestVersion, ReleaseNotesKey, value, key);
            }

            //remove tailing \r\n\r\n for string WPF automatic prompt ,make it debundge for display
            value = value.TrimEnd(new char[] { });
            value = value.TrimEnd(System.Environment.NewLine.ToCharArray());
            value = value.TrimEnd(new char[] { });

            return value;
        }

        /// <summary>
        /// True only when CompareVersion returns -1 for the newest cached folder name against
        /// latestVersion; with no cache folder the current version passed is an empty string.
        /// </summary>
        private static bool IsToPrepareFromServer(string latestVersion)
        {
            //compare latest version with current version
            string curVersion = GetCurrentVersion();
            return (Utilities.UtilityFunctions.CompareVersion(curVersion, latestVersion) == -1);
        }

        /// <summary>
        /// The cached version is the name of the highest-versioned subfolder found, as ranked by
        /// CompareVersion.
        /// </summary>
        private static string GetCurrentVersion()
        {
            string localLanguageCachePath = LanguageCachePath;
            string localLanguageCachePathExpand = Environment.ExpandEnvironmentVariables(localLanguageCachePath);
            // A missing cache root means no version is cached, and the empty string is returned.
            if (!System.IO.Directory.Exists(localLanguageCachePathExpand))
            {
                return string.Empty;
            }

            var versionArray = System.IO.Directory.GetDirectories(localLanguageCachePathExpand);
            if (versionArray.Length >= 1)
            {
                string currentVersion = string.Empty;
                foreach (string currentVersionFolder in versionArray)
                {
                    string folderVersion = System.IO.Path.GetFileName(currentVersionFolder);
                    // The first folder seeds currentVersion; each later one replaces it when
                    // CompareVersion ranks the current pick below it. If 2.0 is seen first and
                    // CompareVersion("2.0", "2.1") is -1, 2.1 replaces it.
                    if (string.IsNullOrEmpty(currentVersion) || Utilities.UtilityFunctions.CompareVersion(currentVersion, folderVersion) == -1)
                    {
                        currentVersion = folderVersion;
                    }
                }
                return currentVersion;
            }

            return string.Empty;
        }

        /// <summary>
        /// Requires ReleaseNotesURL and LatestVersion from PrepareAllReleaseNotes. A HEAD probe
        /// gates the download; the bytes are written to &lt;version&gt;.zip in the cache root,
        /// extracted into &lt;version&gt;\ with overwrite, and the zip is then deleted. The result
        /// is true once the zip is written, whatever UncompressFile returns.
        /// </summary>
        private static bool PrepareReleaseNotes()
        {
            string strUri = ReleaseNotesURL;
            if (string.IsNullOrEmpty(strUri))
                return false;

            if (!IsExist(strUri))
            {
                return false;
            }
            WebClient myWebClient = new WebClient();
            Byte[] downLoadServers = myWebClient.DownloadData(strUri);

            if (downLoadServers.Length <= 0)
            {
                return false;
            }

            string latestVersion = LatestVersion;

            string zipCacheFilePath = LanguageCachePath + latestVersion + ".zip";
            string cachePath = Environment.ExpandEnvironmentVariables(LanguageCachePath);
            zipCacheFilePath = Environment.ExpandEnvironmentVariables(zipCacheFilePath);

            //if cache folder not Exists, create
            if (!System.IO.Directory.Exists(cachePath))
            {
                System.IO.Directory.CreateDirectory(cachePath);
            }

            // WriteAllBytes replaces an existing zip of the same name.
            System.IO.File.WriteAllBytes(zipCacheFilePath, downLoadServers);

            if (System.IO.File.Exists(zipCacheFilePath))
            {
                string localCacheVersionPath = LanguageCachePath;
                localCacheVersionPath += (latestVersion + @"\");
                string localCacheVersionPath_Expand = Environment.ExpandEnvironmentVariables(localCacheVersionPath);
                UncompressFile(localCacheVersionPath_Expand, zipCacheFilePath, true);
                if (System.IO.File.Exists(zipCacheFilePath))
                {
                    System.IO.File.Delete(zipCacheFilePath); //delete zip file
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the zip is missing; otherwise the folder is created if needed and
        /// every part extracted. Package.Open reads the file as an Open Packaging Conventions
        /// package, and any exception, such as from a malformed archive, is logged and reported as
        /// false rather than thrown.
        /// </summary>
        private static bool UncompressFile(string folderName, string compressedFileName, bool overrideExisting)
        {
            bool succeed = false;
            try
            {
                if (!System.IO.File.Exists(compressedFileName))
                {
                    return succeed;
                }

                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(folderName);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                using (System.IO.Packaging.Package zipPackage = System.IO.Packaging.Package.Open(compressedFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    foreach (System.IO.Packaging.PackagePart packagePart in zipPackage.GetParts())
                    {
                        ExtractPart(packagePart, folderName, overrideExisting);
                    }
                }
                succeed = true;
            }
            catch (Exception ex)
            {
                LogHelper.Log("Error unzipping file, Compressed File Name:{0}, Exception:{1}", compressedFileName, ex.Message);
                //ignore all the exceptions
            }
            return succeed;
        }

        /// <summary>
        /// A part URI such as /sub/notes.txt is appended to targetDirectory as \sub\notes.txt and
        /// resolved with GetFullPath. A path that does not start with the base directory, for
        /// example one climbing out through .., is skipped, so files are only written inside
        /// targetDirectory. FileMode.Create truncates any existing file.
        /// </summary>
        private static void ExtractPart(System.IO.Packaging.PackagePart packagePart, string targetDirectory, bool overrideExisting)
        {
            string baseDirectory = System.IO.Path.GetFullPath(targetDirectory);
            // The trailing separator makes the prefix test match whole folder names, so a path
            // under a sibling folder 2.10 does not pass for 2.1.
            if (!baseDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDirectory += System.IO.Path.DirectorySeparatorChar;
            }
            string str = System.IO.Path.GetFullPath(targetDirectory + packagePart.Uri.ToString().Replace('/', '\\'));
            if (!str.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(str)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(str));
            }
            // Without overwrite, an existing file is kept; its directory is still created first.
            if (!overrideExisting)
            {
                //if not overrideExisting, check the file exist already, return if existed
                if (System.IO.File.Exists(str))
                {
                    return;
                }
            }
            using (System.IO.FileStream fileStream = new System.IO.FileStream(str, System.IO.FileMode.Create))
            {
                packagePart.GetStream().CopyTo(fileStream);
            }
        }

        /// <summary>
        /// Reads &lt;version&gt;\ReleaseNotes_&lt;culture&gt;.txt for the thread's UI culture,
        /// dropping every line equal to languageKey and keeping all others with a newline after
        /// each. Returns false, leaving languageValue untouched, when the file is missing or
        /// reading throws.
        /// </summary>
        private static bool ReadLocalLanguage(string latestVersion, string languageKey, ref string languageValue)
        {
            string localLanguageCachePath = LanguageCachePath;
            // Read on the dashboard's thread, whose language is the application's; unlike the
            // application, the thread's language names no WPF type (see UpdateData's
            // ApplicationVersion).
            string culture = System.Globalization.CultureInfo.CurrentUICulture.Name;
            localLanguageCachePath = localLanguageCachePath + latestVersion + @"\ReleaseNotes_" + culture + @".txt";
            string localLanguageCachePathExpand = Environment.ExpandEnvironmentVariables(localLanguageCachePath);

            System.Text.StringBuilder sbValue = new System.Text.StringBuilder();
            try
            {
                if (!System.IO.File.Exists(localLanguageCachePathExpand))
                {
                    return false;
                }

                string[] lineArray = System.IO.File.ReadAllLines(localLanguageCachePathExpand);
                if (lineArray != null && lineArray.Count() > 0)
                {
                    for (int i = 0; i < lineArray.Count(); i++)
                    {
                        if (lineArray[i] == languageKey)
                        {
                            continue;
                        }

                        sbValue.AppendLine(lineArray[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
                return false;
            }
            languageValue = sbValue.ToString();
            return true;
        }

        /// <summary>
        /// Derives a culture URL by inserting _&lt;culture&gt; after the file name, then falls back
        /// to the plain URL. For example, .../notes.txt with culture de-DE becomes
        /// .../notes_de-DE.txt. Replace changes every occurrence of that file name anywhere in the
        /// URL. The body is decoded as UTF-8.
        /// </summary>
        private static bool ReadServerLanguage(ref string languageValue)
        {
            string serverUrl = ReleaseNotesURL;
            if (string.IsNullOrEmpty(serverUrl))
                return false;

            string fileNameOnly = System.IO.Path.GetFileNameWithoutExtension(serverUrl);
            string culture = Ellemex.Framework.Wpf.EllemexApplication.CurrentApp.UICulture.Name;
            string fileNameWithCulture = System.IO.Path.GetFileNameWithoutExtension(serverUrl) + @"_" + culture;
            string targetUrl = serverUrl.Replace(fileNameOnly, fileNameWithCulture);
            if (!IsExist(targetUrl))
            {
                if (IsExist(serverUrl))
                {
                    targetUrl = serverUrl;
                }
                else
                {
                    return false;
                }
            }
            // Download errors are not caught here and propagate to the caller.
            WebClient myWebClient = new WebClient();
            Byte[] languageFile = myWebClient.DownloadData(targetUrl);

            languageValue = System.Text.Encoding.UTF8.GetString(languageFile);
            return true;
        }

        /// <summary>
        /// HEAD probe with a 5 s timeout. Any exception or non-200 status counts as absent.
        /// </summary>
        private static bool IsExist(string uri)
        {
            HttpWebRequest req = null;
            HttpWebResponse res = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(uri);
                req.Method = "HEAD";
                req.Timeout = 5000;
                res = (HttpWebResponse)req.GetResponse();
                return (res.StatusCode == HttpStatusCode.OK);
            }
            catch
            {
                return false;
            }
            finally
            {
                // Closing the response and aborting the request release the connection whether the
                // probe succeeded or threw.
                if (res != null)
                {
                    res.Close();
                    res = null;
                }

                if (req != null)
                {
                    req.Abort();
                    req = null;
                }
            }
        }

        /// <summary>
        /// Writes &lt;version&gt;\&lt;langCode&gt;.txt as the key line followed by the message, in
        /// UTF-8, replacing any existing file and creating the folder if needed. Any error is
        /// logged and swallowed, so the caller's in-memory note is kept either way.
        /// </summary>
        private static void WriteLanguageString(string latestVersion, string messageKey, string message, string langCode)
        {
            try
            {
                string localLanguageCachePath = LanguageCachePath;
                localLanguageCachePath = localLanguageCachePath + latestVersion + @"\";
                string languageCachePath = localLanguageCachePath + langCode + @".txt";
                string localLanguageCachePath_Expand = Environment.ExpandEnvironmentVariables(languageCachePath);
                string filePath = Environment.ExpandEnvironmentVariables(localLanguageCachePath);

                if (System.IO.File.Exists(localLanguageCachePath_Expand))
                {
                    System.IO.File.Delete(localLanguageCachePath_Expand);
                }
                System.Text.StringBuilder sbContent = new System.Text.StringBuilder();
                sbContent.AppendLine(messageKey);
                sbContent.AppendLine(message);

                //if localLanguageCachePath not Exists, create folfer
                if (!System.IO.Directory.Exists(filePath))
                {
                    System.IO.Directory.CreateDirectory(filePath);
                }

                System.IO.File.WriteAllText(localLanguageCachePath_Expand, sbContent.ToString(), System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Removes the whole &lt;version&gt;\ folder recursively so the next extraction starts
        /// empty; a missing folder is ignored and errors are logged, not thrown.
        /// </summary>
        private static void DeleteOldReleaseNotes(string latestVersion)
        {
            try
            {
                string localLanguageCachePath = LanguageCachePath;
                localLanguageCachePath = localLanguageCachePath + latestVersion + @"\";
                string localLanguageCachePath_Expand = Environment.ExpandEnvironmentVariables(localLanguageCachePath);
                if (System.IO.Directory.Exists(localLanguageCachePath_Expand))
                {
                    System.IO.Directory.Delete(localLanguageCachePath_Expand, true);
                }
            }
            catch (Exception ex)
            {
                Utilities.Log.Loger.WriteLine(ex.ToString());
            }
        }
    }

    #endregion
}
