/*
 * Maps, reuses and removes Windows drive letters for NAS shares. It runs net.exe and cmdkey.exe as
 * hidden child processes and reads current mappings from WMI's Win32_NetworkConnection. The public
 * MapDrive overloads first look up an existing mapping by lowercased remote path through
 * GetMapPaths, and they call Map only when none is found. Map picks a free letter with
 * GetNewDriveLetter and takes the anonymous or credentialed route depending on whether a password
 * was given. Success is judged by whether the drive root exists afterwards, and error codes are
 * integers parsed from the tool's standard error by execCmd.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Principal;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Management;

namespace Dalvetia.Dashboard.Devices
{
    public static class NasMapHelper
    {
        /// <summary>
        /// Returns the letter of an existing mapping, or maps anonymously. Any non-zero code
        /// becomes an empty string. A zero code returns whatever Map set, which is itself empty if
        /// the drive root never appeared.
        /// </summary>
        public static string MapDrive(string networkPath)
        {
            Log("MapDrive:" + networkPath);
            var paths = GetMapPaths();
            // GetMapPaths yields null after a WMI failure, in which case the lookup is skipped and
            // a new mapping is attempted. Keys are stored lowercased, so the lookup lowercases
            // too, which makes the match case-insensitive.
            if (paths != null && paths.Keys.Contains(networkPath.ToLower()))
            {
                return paths[networkPath.ToLower()];
            }

            string driveLetter = string.Empty;
            int result = Map(string.Empty, string.Empty,networkPath, out driveLetter);
            if (result == 0)
            {
                return driveLetter;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same lookup-then-map flow but returns the raw code instead of folding it
        /// into an empty string. A result of 0 with an empty letter is possible when mapping
        /// produced no parsed error yet the drive never appeared.
        /// </summary>
        public static int MapDrive(string networkPath, string username, string password, out string letter)
        {
            Log("MapDrive:" + networkPath +"   |"+username);
            letter = string.Empty;
            var paths = GetMapPaths();
            if (paths != null && paths.Keys.Contains(networkPath.ToLower()))
            {
                letter = paths[networkPath.ToLower()];
                return 0;
            }

            int result = Map(username, password, networkPath, out letter);
            if (result == 0)
            {                                
                return 0;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Unmap a drive
        /// </summary>
        /// <param name="letter"></param>
        /// <param name="remotePath"></param>
        /// <returns></returns>
        public static bool UnMapDrive(string letter, string remotePath)
        {
            try
            {
                Log("UnMapDrive :" + letter + "     |" + remotePath);
                int errorCode = 0;
                // execUnMap returns an empty string only when the letter no longer exists as a
                // directory after net use /delete. True here therefore means the drive is gone,
                // not that net.exe reported success.
                string result = execUnMap(letter, ref errorCode);
                return string.IsNullOrEmpty(result);
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as false.
                Utilities.Log.Loger.WriteLine("NasMapHelper.UnMapDrive ex {0}", e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Get letter of the given map path
        /// </summary>
        /// <param name="networkPath"></param>
        /// <returns></returns>
        public static string GetMapLetter(string networkPath)
        {
            Log("GetMapLetter:" + networkPath);
            var paths = GetMapPaths();
            string letter = string.Empty;
            if (paths != null && paths.Keys.Contains(networkPath.ToLower()))
            {
                string letterProbe = paths[networkPath.ToLower()];
                // A mapping that WMI lists is returned only if its root is currently reachable, so
                // a disconnected persistent mapping yields an empty string.
                if (System.IO.Directory.Exists(letterProbe))
                {
                    letter = letterProbe;
                }
            }
            Log("GetMapLetter:" + networkPath);
            return letter;
        }


        /// <summary>
        /// Clear map
        /// </summary>
        /// <param name="serverIP"></param>
        public static void ClearMapDrive(string serverIP)
        {
            Log("ClearMapDrive:"+serverIP);
            var paths = GetMapPaths();
            // Keys are lowercased remote paths and string.Contains is case-sensitive, so a
            // serverIP with uppercase letters matches nothing.
            bool needClean = paths.Keys.Any(o => o.Contains(serverIP));
            int loopcount = 0;
            int maxLoop = 10;
            // Unmaps and re-queries once per second until no matching mapping remains. loopcount
            // counts finished passes, and the break fires once it exceeds maxLoop, which caps the
            // work at 11 passes.
            while (needClean)
            {
                Log("Clear Count:"+loopcount);
                foreach (var path in paths.Keys)
                {
                    Log("key:" + path + " Value:" + paths[path]);
                    if (path.Contains(serverIP))
                    {                                              
                        Log("Clean:" + paths[path]);
                        // UnMapDrive catches its own failures, so one stubborn mapping does not
                        // stop the others in the same pass. The re-query below decides whether
                        // another pass is needed.
                        UnMapDrive(paths[path], path);
                    }
                }

                paths = GetMapPaths();
                needClean = paths.Keys.Any(o => o.Contains(serverIP));

                loopcount++;
                if (loopcount > maxLoop)
                {
                    break;
                }
                Thread.Sleep(1000);
            }

            {
                int errorCode = 0;
                // Runs even when mappings remain after the cap, deleting the stored credential for
                // the host. A bare address contains no backslash, so execRemoveCredential passes
                // it through unchanged.
                execRemoveCredential(serverIP, ref errorCode);
            }
        }

        /// <summary>
        /// Restart explorer
        /// </summary>
        public static void RestartExplorer()
        {
            // Builds the full path of the system shell image so that only processes running that
            // exact file are killed, compared case-insensitively.
            string winDir = string.Format(@"{0}\{1}", Environment.GetEnvironmentVariable("WINDIR"), "explorer.exe");
            var processlist = Process.GetProcesses();
            foreach (Process p in processlist)
            {
                // Reading MainModule can throw for processes the current user cannot inspect or
                // that exit meanwhile; such processes are skipped silently.
                try
                {
                    if (String.Compare(p.MainModule.FileName, winDir, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        p.Kill();
                    }
                }
                catch
                {
                }
            }
            // Starts a new shell instance after the kill loop, whether or not any process matched.
            Process.Start("explorer.exe");
        }

        /// <summary>
        /// Create desktop shortcut for NAS
        /// </summary>
        /// <param name="deviceAddress"></param>
        /// <param name="deviceFriendlyName"></param>
        /// <param name="udn"></param>
        public static void CreateDesktopShortcutForNas(string deviceAddress, string deviceFriendlyName, string udn)
        {
            // The shortcut is named after the friendly name and placed in the Desktop special
            // folder resolved by the WScript shell object. Save writes it there.
            string lnkName = deviceFriendlyName + ".lnk";
            object folder = "Desktop";
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            string lnkPath = (string)shell.SpecialFolders.Item(ref folder) + "\\" + lnkName;
            IWshRuntimeLibrary.IWshShortcut lnkShortCut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(lnkPath);

            lnkShortCut.Description = "Shortcut for a NAS folder";

            string folderNameNAS = DeviceManager.GetNasFolderName(udn);
            // Falls back to the Central folder when the device has no folder name. The icon is set
            // only if link.ico exists under DeviceFolderPath, then the folder, then Default;
            // otherwise the default icon stays.
            if (string.IsNullOrEmpty(folderNameNAS))
            {
                folderNameNAS = "Central";
            }
            string iconFilePath = Utilities.UtilityFunctions.DeviceFolderPath + Path.DirectorySeparatorChar + folderNameNAS + Path.DirectorySeparatorChar
                + "Default" + Path.DirectorySeparatorChar + "link.ico";
            if (File.Exists(iconFilePath))
            {
                lnkShortCut.IconLocation = iconFilePath;
            }
            lnkShortCut.TargetPath = "\\\\" + deviceAddress;
            lnkShortCut.Save();
        }

        #region private method

        /// <summary>
        /// Chooses anonymous or credentialed mapping by whether the password is empty, not the
        /// username. The letter picked here is only a first candidate, since both exec methods may
        /// replace it through ref. driveLetter is set only when the final letter's root exists.
        /// </summary>
        static int Map(string username, string password, string networkPath, out string driveLetter)
        {
            Log("Map:" + string.Format("username:{0} |networkpath:{1} ", username, networkPath));
            string letter = GetNewDriveLetter();
            driveLetter = string.Empty;
            int errorCode = 0;
            if (string.IsNullOrEmpty(password))
            {
                errorCode = execMapPublic(networkPath, ref letter);
            }
            else
            {
                errorCode = execMapPrivate(networkPath, ref letter, username, password);
            }

            if (Directory.Exists(letter))
            {
                driveLetter = letter;
            }
            Log("Map result: " + errorCode);
            return errorCode;
        }

        /// <summary>
        /// Checks if the specified path exists in a specific amaount of time
        /// </summary>
        /// <param name="path">path to check</param>
        /// <param name="timeout">timeout in seconds</param>
        /// <returns>true if the path exists, false if it doesn't, null if the check didn't finish within the timeout</returns>
        public static bool? CheckPathExistWithTimeout(string path, double timeout)
        {
            // The worker writes isReady and clears isWait, while the caller polls isWait once per
            // Sleep(1). A timeout of 0.2 allows 200 iterations, but each Sleep(1) can last longer
            // than a millisecond, so the real wait may be longer.
            bool? isReady = null;
            bool isWait = true;
            var source = new CancellationTokenSource();
            Task.Factory.StartNew(() =>
            {
                isReady = System.IO.Directory.Exists(path);
                isWait = false;
            }, source.Token);
            var i = 0;
            while (isWait)
            {
                if (i >= (timeout * 1000))
                    break;
                i++;
                Thread.Sleep(TimeSpan.FromMilliseconds(1));
            }
            // Cancelling does not interrupt a Directory.Exists call already running; it only keeps
            // a task that has not started from running. A timed-out check returns null.
            source.Cancel();
            return isReady;
        }

        /// <summary>
        /// Get new Available letter
        /// </summary>
        /// <returns></returns>
        public static string GetNewDriveLetter(string exceptLeter = "")
        {
            Log("GetNewDriveLetter, except letter:" + exceptLeter);
            // Scans downward from Z to D and never tests C. It skips any letter found in
            // exceptLeter, matched per character: previously tried letters concatenated, such as
            // "Z:Y:", exclude Z and Y.
            char letter = 'Z';
            while (true)
            {
                Log("Tye letter: " + letter);
                if (!string.IsNullOrEmpty(exceptLeter))
                {
                    if (exceptLeter.IndexOf(letter) >= 0)
                    {
                        Log("It is except letter, try next one");
                        letter--;
                        if (letter == 'C')
                        {
                            Log("It is C, break it");
                            break;
                        }
                        continue;
                    }
                }                

                var driveRoot = string.Format("{0}:", letter);
                Log("Check Path exist: " + driveRoot);
                // A null result (timed out) is treated like not existing, so a hung letter is
                // still checked through DriveInfo before being chosen.
                if (CheckPathExistWithTimeout(driveRoot, 0.2) != true)
                {
                    Log("Path not exist");
                    DriveInfo info = new DriveInfo(driveRoot);
                    // Only a letter with no root directory is free. A letter of any other drive
                    // type, such as an unreachable network drive, is skipped.
                    if (info.DriveType == System.IO.DriveType.NoRootDirectory)
                    {
                        Log("Path is available, got it " + driveRoot);
                        break;
                    }
                    else
                    {
                        Log("Path is available but not NoRootDirectory, try next one " + driveRoot);
                    }
                }
                else
                {
                    Log("Path exist, try next one");
                }

                letter--;
                if (letter == 'C')
                {
                    Log("It is C, the last one, break it");
                    break;
                }
            }

            //too many drives, there is no letter left
            if (letter == 'C')
            {
                Log("No available exist, return empty");
                return string.Empty;
            }

            // Returns the form "X:", which is used both as the net use device argument and as the
            // path tested with Directory.Exists.
            string newLetter = string.Format("{0}:", letter);
            Log("GetNewDriveLetter:" + newLetter);
            return newLetter;
        }

        /// <summary>
        /// Get all map paths
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, string> GetMapPaths()
        {
            try
            {
                // Lists current network connections through WMI. Entries missing a remote path,
                // local name or state are skipped.
                var query = new ObjectQuery("select LocalName,RemotePath,ConnectionState from Win32_NetworkConnection");
                var scope = new ManagementScope(@"\root\cimv2");
                scope.Connect();

                var paths = new Dictionary<string, string>();

                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    var queryCollection = searcher.Get();

                    foreach (ManagementObject mo in queryCollection)
                    {
                        var remote = mo["RemotePath"];
                        var local = mo["LocalName"];
                        var state = mo["ConnectionState"];
                        if (remote == null || local == null || state == null)
                            continue;

                        if (state == null || remote == null || local == null)
                        { continue; }
                        // When one share is mapped to several letters, only the first letter the
                        // query returns is kept.
                        if (!paths.Keys.Contains(remote.ToString().ToLower()))
                        {
                            paths.Add(remote.ToString().ToLower(), local.ToString());
                        }
                    }
                    queryCollection.Dispose();
                }
                return paths;
            }
            catch (Exception e)
            {
                // Any WMI failure is logged and yields null rather than an empty dictionary; the
                // MapDrive overloads and GetMapLetter test for it.
                Utilities.Log.Loger.WriteLine("NasMapHelper.GetMapPaths ex {0}", e.ToString());                
            }
            return null;
        }

        /// <summary>
        /// Prefixes every message with the class name in the shared log.
        /// </summary>
        private static void Log(string str)
        {
            Utilities.Log.Loger.WriteLine("NasMapHelper " + str);
        }

        private static string execUnMap(string letter, ref int errorCode)
        {
            // /Y answers any confirmation prompt, which matters because execCmd closes standard
            // input.
            string templateCMD = @"use {0} /delete /Y";
            string newCMD = string.Format(templateCMD, QuoteArg(letter));
            string ret = execCmd("net.exe", newCMD, ref errorCode);
            // An empty result means the letter is gone; otherwise net.exe's stdout, or the letter
            // when stdout is empty, is returned.
            if(!Directory.Exists(letter))
            {
                return string.Empty;
            }
            else
            {
                return string.IsNullOrEmpty(ret) ? letter : ret;
            }
        }

        private static int execMapPublic(string network, ref string letter)
        {
            int errorCode = 0;
            // Maps without credentials, with /PERSISTENT:YES so the mapping is remembered. Makes
            // up to 15 attempts one second apart, and each failure picks the next free letter that
            // was not already tried.
            string templateCMD = @"use {0} {1} /PERSISTENT:YES"; 
            string newCMD = string.Format(templateCMD, QuoteArg(letter), QuoteArg(network));
            string str = string.Empty;

            int i = 0;
            while (i < 15)
            {
                // Resetting before each attempt means the returned code reflects only the last
                // attempt. It is 0 whenever net.exe wrote nothing to standard error, even if the
                // drive does not exist.
                errorCode = 0;
                execCmd("net.exe", newCMD, ref errorCode);

                if (Directory.Exists(letter))
                {
                    break;
                }
                else
                {
                    if (network.Contains("\\"))
                    {
                        network.Substring(2, network.LastIndexOf("\\") - 2);
                    }

                    // After Z: fails, str is "Z:" and the next search skips Z. After Y: also
                    // fails, str is "Z:Y:".
                    str = str + letter;
                    letter = GetNewDriveLetter(str);
                    Log("map failed, try new letter : " + letter);
                    newCMD = string.Format(templateCMD, QuoteArg(letter), QuoteArg(network));
                }
                i++;
                Thread.Sleep(1000);
            }

            return errorCode;
        }

        private static int execMapPrivate(string network, ref string letter, string username, string password)
        {
            // Runs in two phases. First, a plain net use with /user checks the credentials on up
            // to five fresh letters. Then the trial mapping is removed, the credentials are stored
            // with cmdkey, and the same letter is remapped with /SAVECRED /PERSISTENT:YES.
            int i = 0;
            int errorCode = 0;
            string str = string.Empty;

            string templateCMD = @"use {0} {1}  /user:{2} {3}";
            string newCMD;
            for (i = 0; i < 5; i++)
            {             
                letter = GetNewDriveLetter(str);                
                newCMD = string.Format(templateCMD, QuoteArg(letter), QuoteArg(network), QuoteArg(username), QuoteArg(password));
                string logCMD = string.Format(templateCMD, QuoteArg(letter), QuoteArg(network), QuoteArg(username), "****");
                execCmd("net.exe", newCMD, ref errorCode, logCMD);
                // Besides success, parsed codes 86 and 1326 end the loop without trying another
                // letter. Otherwise the failed letter joins the exclusion string.
                if (Directory.Exists(letter) || errorCode == 86 || errorCode == 1326)
                {
                    break;
                }
                str = str + letter;
                Thread.Sleep(1000);
            }

            // If the trial mapping never appeared, the last parsed code is returned and no
            // credential is stored.
            if (!Directory.Exists(letter))
            {
                return errorCode;
            }

            //Unmapped
            execUnMap(letter, ref errorCode);

            //Add Credential
            execAddCredential(network, username, password, ref errorCode);

            //map a drive with credential saved
            templateCMD = @"use {0} {1}  /SAVECRED /PERSISTENT:YES";
            newCMD = string.Format(templateCMD, QuoteArg(letter), QuoteArg(network));
            // Makes up to five remap attempts one second apart. After each failure the credential
            // is deleted and re-added before the next try.
            for (i = 0; i < 5; )
            {
                execCmd("net.exe", newCMD, ref errorCode);
                i++;
                if (Directory.Exists(letter))
                {
                    break;
                }
                else
                {
                    execAddCredential(network, username, password, ref errorCode);
                }
                Thread.Sleep(1000);
            }
            
            // Success means the drive exists, and errorCode is then forced to 0 whatever was
            // parsed along the way. On failure the credential is removed, and the returned code
            // comes from that cmdkey call if it wrote to standard error, otherwise from the last
            // earlier parse.
            if (Directory.Exists(letter))
            {
                Log("map private ok:" + letter);
                errorCode = 0;
            }
            else
            {
                Log("map private fail:" + letter);
                execRemoveCredential(network, ref errorCode);
            }
            return errorCode;
        }

        private static string execAddCredential(string networkPath, string username, string password, ref int errorCode)
        {
            string serverIP = networkPath.Substring(2, networkPath.LastIndexOf("\\") - 2);
            // Deletes any stored entry for the host first, so the add starts from no saved
            // credential.
            execRemoveCredential(serverIP, ref errorCode);

            string templateCMD = @"/add:{0} /user:{1} /pass:{2}";
            string newCMD = string.Format(templateCMD, QuoteArg(serverIP), QuoteArg(username), QuoteArg(password));
            // Only the logged text masks the password; newCMD, with the real password, goes to the
            // process.
            string logCMD = string.Format(templateCMD, QuoteArg(serverIP), QuoteArg(username), "****");
            return execCmd("cmdkey.exe", newCMD, ref errorCode, logCMD);
        }

        private static string execRemoveCredential(string host, ref int errorCode)
        {
            // Accepts either a bare host or a UNC path. A path containing a backslash is cut to
            // its host the same way as in execAddCredential.
            if (host.Contains("\\"))
            {
                host = host.Substring(2, host.LastIndexOf("\\") - 2);
            }

            string templateCMD = @"/delete:{0} ";
            string newCMD = string.Format(templateCMD, QuoteArg(host));
            return execCmd("cmdkey.exe", newCMD, ref errorCode);
        }

        private static string QuoteArg(string value)
        {
            // Null or empty values pass through unquoted. Other values are wrapped in double
            // quotes with embedded quotes backslash-escaped, so a"b becomes "a\"b" inside quotes.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Runs the tool hidden with all three streams redirected and returns its standard output.
        /// errorCode changes only when standard error is non-empty, so callers reset it themselves
        /// between calls.
        /// </summary>
        private static string execCmd(string fileName, string str, ref int errorCode, string logText = null)
        {
            string ret = string.Empty;
            string errMessage = string.Empty;
            try
            {
                Log("exec Command:" + fileName + " " + (logText ?? str));
                Process p = new Process();
                ProcessStartInfo psi = new ProcessStartInfo(fileName, str);
                psi.CreateNoWindow = true;
                psi.RedirectStandardInput = true;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.UseShellExecute = false;
                p.StartInfo = psi;
                p.Start();
                // Closing standard input means a prompt from the tool reads end of input instead
                // of waiting.
                p.StandardInput.Close();
                ret = p.StandardOutput.ReadToEnd();
                string strErr = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Log("exec Command Result:" + ret);
                Log("exec Command Error:" + strErr);
                if (!string.IsNullOrEmpty(strErr))
                {
                    // Parses a message like "System error 53 has occurred." by dropping the fixed
                    // prefix and keeping the text up to the next space, which yields 53. If that
                    // text is not a number, TryParse sets errorCode to 0. Error text in another
                    // form can throw, which the catch below turns into an empty result.
                    string errBefore = "System error ";
                    errMessage = strErr.Substring(errBefore.Length);
                    int pos = errMessage.IndexOf(' ');
                    errMessage = errMessage.Substring(0, pos);
                    int.TryParse(errMessage, out errorCode);
                }
                return ret;
            }
            catch (Exception e)
            {
                // Any exception, including failure to start the tool, is logged and returns empty
                // output with errorCode left as it was.
                Log("exec command exception:" + e.ToString());
                return string.Empty;
            }
        }
        #endregion
    }
}
