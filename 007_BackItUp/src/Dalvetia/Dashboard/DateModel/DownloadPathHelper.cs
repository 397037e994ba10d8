/*
 * Finds or creates the folder where downloads for one device are kept. The layout is a drive root,
 * then a fixed dashboard folder, then an account folder, then a device folder marked by a file
 * named after the device ID with a leading dot. The main FindTarget first searches every given
 * drive for that marker through searchPhoneFolder and IsPhoneFolder: one match gives its folder,
 * and with several the newest is kept and the rest are deleted. With no match it picks a drive,
 * builds the account and device folders and writes a new marker there, so the next search finds
 * that folder. The overload that takes only drives reports which dashboard folder already holds
 * any dot-named file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvetia.Dashboard.DateModel
{
    public static class DownloadPathHelper
    {
        /// <summary>
        /// Collects every drive\Dalvetia Dashboard\&lt;folder starting with deviceName&gt;\fileName
        /// that exists. A null letters list gives an empty result.
        /// </summary>
        private static List<string> searchDeviceFiles(List<string> letters, string fileName, string deviceName)
        {
            List<string> result = new List<string>();
            if (letters == null)
                return result;
            foreach (var l in letters)
            {
                if (System.IO.Directory.Exists(l))
                {
                    // The folder-name match here is exact and case-sensitive, and StartsWith uses
                    // current-culture rules.
                    var topDirects = System.IO.Directory.GetDirectories(l).Where(o => System.IO.Path.GetFileName(o) == "Dalvetia Dashboard");
                    foreach (var t in topDirects)
                    {
                        if (System.IO.Directory.Exists(t))
                        {
                            var subDirs = System.IO.Directory.GetDirectories(t).Where(o => System.IO.Path.GetFileName(o).StartsWith(deviceName));
                            foreach (var sDir in subDirs)
                            {
                                if (System.IO.Directory.Exists(sDir))
                                {
                                    string file = System.IO.Path.Combine(sDir, fileName);
                                    if (System.IO.File.Exists(file))
                                    {
                                        result.Add(file);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
           
        }



        /// <summary>
        /// Matches a folder name against phoneName by two parts: the part before the first
        /// underscore, and the part from that underscore to the end. Anything between them is
        /// ignored. For example, phoneName "ModelX_A1" gives the model "ModelX" and the code "_A1",
        /// so "modelx (2)_A1" matches but "ModelX_B1" does not. Names without an underscore, or
        /// starting with one, never match.
        /// </summary>
        private static bool IsPhoneFolder(string folderName, string phoneName, string deviceId)
        {
            // Guards the Substring calls below: both cut lengths are at most phoneName.Length, so
            // a folder name at least that long cannot go out of range.
            if (folderName.Length < phoneName.Length)
                return false;

            var underlineIndex = phoneName.IndexOf("_");
            if (underlineIndex <= 0)
                return false;

            string model1 = phoneName.Substring(0, underlineIndex);
            string code1 = phoneName.Substring(underlineIndex);

            string model2 = folderName.Substring(0, underlineIndex);
            string code2 = folderName.Substring(folderName.Length - code1.Length);

            // Both comparisons use current-culture, case-ignoring rules, so the outcome can depend
            // on the thread's culture.
            if (string.Equals(model1, model2, StringComparison.CurrentCultureIgnoreCase)
                && string.Equals(code1, code2, StringComparison.CurrentCultureIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Looks in drive\Dalvetia Dashboard\&lt;account&gt;\&lt;phone folder&gt; for the marker
        /// file named deviceIDName. The account match ignores case. Any I/O error is logged, and
        /// the files found before the error are returned.
        /// </summary>
        private static List<string> searchPhoneFolder(List<string> letters, string dalvetiaAccountName, string folderName, string deviceIDName)
        {
            List<string> result = new List<string>();

            try
            {
                // A null letters list throws here; the catch logs it and an empty list is
                // returned.
                foreach (var l in letters)
                {
                    if (System.IO.Directory.Exists(l))
                    {
                        // On each drive, only the first top folder with the exact, case-sensitive
                        // name is searched.
                        var topDirect = System.IO.Directory.GetDirectories(l).FirstOrDefault(o => System.IO.Path.GetFileName(o) == "Dalvetia Dashboard");
                        if (topDirect != null)
                        {
                            var dirs = System.IO.Directory.GetDirectories(topDirect);
                            if (dirs != null && dirs.Count() > 0)
                            {
                                foreach (var level2Dir in dirs)
                                {
                                    if (string.Equals(System.IO.Path.GetFileName(level2Dir), dalvetiaAccountName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        var subDirs = System.IO.Directory.GetDirectories(level2Dir);
                                        if (subDirs != null && subDirs.Count() > 0)
                                        {
                                            foreach (var sub in subDirs)
                                            {
                                                // folderName is passed as phoneName, so the expected
                                                // device folder name supplies the model and code
                                                // parts that each subfolder is checked against.
                                                if (IsPhoneFolder(System.IO.Path.GetFileName(sub), folderName, deviceIDName))
                                                {
                                                    var file = System.IO.Path.Combine(sub, deviceIDName);
                                                    if (System.IO.File.Exists(file))
                                                    {
                                                        result.Add(file);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns the device folder for downloads. The result is an empty string when deviceID,
        /// accountName or saveFolderName is null or empty, or when an exception is caught. The
        /// marker name always starts with exactly one added dot at most: "abc" becomes ".abc" and
        /// ".abc" stays as it is.
        /// </summary>
        public static string FindTarget(string deviceID, List<string> diskLetters, string accountName, string saveFolderName)
        {
            if (string.IsNullOrEmpty(deviceID)
                || string.IsNullOrEmpty(accountName)
                || string.IsNullOrEmpty(saveFolderName))
            {
                return string.Empty;
            }
            string deviceIDName = string.Empty;
            if (!deviceID.StartsWith("."))
            {
                deviceIDName = "." + deviceID;
            }
            else
            {
                deviceIDName = deviceID;
            }
            

            string downloadPath = string.Empty;
            // {0} is the drive root and {1} is left empty, which gives "<drive>\Dalvetia
            // Dashboard\".
            string saveDownloadPath = "{0}\\Dalvetia Dashboard\\{1}";
            bool emptyDownloadPath = false;

            try
            {
                var dalvetiaFile = searchPhoneFolder(diskLetters, accountName, saveFolderName, deviceIDName);

                // A single marker means its folder is the answer.
                if (dalvetiaFile.Count == 1)
                {
                    downloadPath = dalvetiaFile.FirstOrDefault();
                    downloadPath = System.IO.Path.GetDirectoryName(downloadPath);
                }
                else if (dalvetiaFile.Count > 1)
                {
                    // With several markers, the newest by creation time wins and the others are
                    // deleted, skipping any that cannot be deleted, so a later call finds just
                    // one. For equal creation times the stable sort keeps the one found first.
                    downloadPath = dalvetiaFile.OrderByDescending(o => new System.IO.FileInfo(o).CreationTime).FirstOrDefault();
                    foreach (var s in dalvetiaFile.Where(o => o != downloadPath).ToList())
                    {
                        try
                        {
                            System.IO.File.Delete(s);
                        }
                        catch { }
                    }
                    downloadPath = System.IO.Path.GetDirectoryName(downloadPath);
                }

                if (string.IsNullOrEmpty(downloadPath))
                {
                    emptyDownloadPath = true;
                }
                // A null diskLetters list gives an empty search result above and then throws on
                // Count here, so the catch returns the empty downloadPath. An empty list returns
                // an empty string without creating anything.
                if (emptyDownloadPath && diskLetters.Count > 0)
                {
                    string letter = string.Empty;
                    foreach (var l in diskLetters)
                    {
                        // A drive that already holds a Dalvetia Dashboard folder is preferred over
                        // the others, in list order.
                        string possibleDir = string.Format(saveDownloadPath, l, string.Empty);
                        if (System.IO.Directory.Exists(possibleDir))
                        {
                            letter = possibleDir;
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(letter))
                    {
                        // Otherwise the existing drive with the most free space is chosen; for
                        // example, a drive with 200 GB free is picked over one with 50 GB. If no
                        // listed drive exists, disk is null, the formatted path has no colon, and
                        // no folder is created.
                        string disk = diskLetters.Where(o => System.IO.Directory.Exists(o)).OrderByDescending(o => new System.IO.DriveInfo(o).AvailableFreeSpace).FirstOrDefault();
                        letter = string.Format(saveDownloadPath, disk, string.Empty);
                        if (!System.IO.Directory.Exists(letter))
                        {
                            // The colon check limits folder creation to drive-qualified paths.
                            if (letter.IndexOf(":") > 0)
                                System.IO.Directory.CreateDirectory(letter);
                        }
                    }

                    string accountPath = string.Empty;

                    if (System.IO.Directory.Exists(letter))
                    {
                        accountPath = System.IO.Path.Combine(letter, accountName);
                        if (!System.IO.Directory.Exists(accountPath))
                        {
                            if (accountPath.IndexOf(":") > 0)
                                System.IO.Directory.CreateDirectory(accountPath);
                        }
                    }

                    // If accountPath is empty, Path.Combine returns saveFolderName alone.
                    string folderPath = System.IO.Path.Combine(accountPath, saveFolderName);
                    if (!System.IO.Directory.Exists(folderPath) && folderPath.IndexOf(":") > 0)
                    {
                        System.IO.Directory.CreateDirectory(folderPath);
                    }
                    else
                    {
                        // Taken when the folder already exists, or when the path has no colon. A
                        // counter goes after the part before the first underscore: "Phone_ABC"
                        // tries "Phone1_ABC", then "Phone2_ABC", and so on until a name is free.
                        // Replace removes every occurrence of the prefix, not only the first.
                        int counter = 1;
                        var prefix = saveFolderName.Split('_').FirstOrDefault();
                        var underIndex = saveFolderName.Replace(prefix, "");
                        folderPath = System.IO.Path.Combine(accountPath, prefix + counter.ToString() + underIndex);
                        while (System.IO.Directory.Exists(folderPath))
                        {
                            counter++;
                            folderPath = System.IO.Path.Combine(accountPath, prefix + counter.ToString() + underIndex);
                        }
                        if (folderPath.IndexOf(":") >0)
                            System.IO.Directory.CreateDirectory(folderPath);
                    }
                    // The marker's content is its own name. A later search still finds this
                    // folder, because IsPhoneFolder matches "Phone1_ABC" against "Phone_ABC": both
                    // start with "Phone" in their first five characters and both end with "_ABC".
                    string fileName = System.IO.Path.Combine(folderPath, deviceIDName);
                    System.IO.File.WriteAllText(fileName, deviceIDName);
                    downloadPath = folderPath;
                }

            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine(e.ToString());
            }
            
            // This is the folder of a found marker, the newly prepared folder, or an empty string.
            return downloadPath;
        }

        /// <summary>
        /// Returns the first "&lt;drive&gt;\Dalvetia Dashboard" folder that has a file whose name
        /// starts with a dot, two folder levels below it. If none does, the result is an empty
        /// string. The getResult checks carry the break out through every nested loop.
        /// </summary>
        public static string FindTarget(List<string> letters)
        {
            string result = string.Empty;
            bool getResult = false;
            foreach (var l in letters)
            {
                if (System.IO.Directory.Exists(l))
                {
                    var subDirs = System.IO.Directory.GetDirectories(l).Where(o => System.IO.Path.GetFileName(o) == "Dalvetia Dashboard");
                    foreach (var sub in subDirs)
                    {
                        if (System.IO.Directory.Exists(sub))
                        {
                            var pathOne = System.IO.Directory.GetDirectories(sub);
                            foreach (var one in pathOne)
                            {
                                if (System.IO.Directory.Exists(one))
                                {
                                    var direStart = System.IO.Directory.GetDirectories(one);
                                    foreach (var dir in direStart)
                                    {
                                        // Only files two levels below the dashboard folder count;
                                        // files directly in the dashboard or account folders are
                                        // ignored. Nothing is caught here, so a null letters list
                                        // or an unreadable folder throws to the caller.
                                        if (System.IO.Directory.GetFiles(dir).Any(o => System.IO.Path.GetFileName(o).StartsWith(".")))
                                        {
                                            result = sub;
                                            getResult = true;
                                            break;
                                        }
                                    }
                                }
                                if (getResult)
                                    break;
                            }
                        }
                        if (getResult)
                            break;
                    }
                }
                if (getResult)
                    break;
            }
            return result;
        }
    }
}
