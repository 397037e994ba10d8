/*
 * Gathers the paths of files, and optionally of matching folders, under a set of checked paths,
 * either on a background thread or on the caller's thread. CollectPaths adds checked paths that
 * are files, then walks each remaining path depth first through
 * CollectPathCheckedFilesByRecursion. That walk reports every batch through CollectPathUpdated and
 * appends it to _allCollectPaths, and CollectPathFinish then receives the whole list. Loops poll a
 * static stop flag shared by all instances, an instance flag and CommonProvider.IsExplorerExit,
 * and break when any is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Dalvetia.Dashboard.FileExplorer
{
    public class FileExplorerHelper
    {
        private Thread _thread;
        bool _isIncludeFolderPath;

        public event CollectPathUpdateEventHandle CollectPathUpdated;
        public event CollectPathFinishEventHandle CollectPathFinish;

        List<string> _allCollectPaths = new List<string>();
        List<string> _fileFilters = new List<string>();
        List<string> _checkedPaths = new List<string>();

        #region constructors
        /// <summary>
        /// A null argument returns before the fields are assigned, so collection runs over the
        /// empty default path list and finishes with nothing found.
        /// </summary>
        public FileExplorerHelper(List<string> checkPaths, List<string> filters)
        {
            if (this._thread != null && this._thread.IsAlive)
            {
                return;
            }
            if (CommonProvider.IsNull(checkPaths))
            {
                return;
            }
            if (CommonProvider.IsNull(filters))
            {
                return;
            }
            this._allCollectPaths = new List<string>();
            this._fileFilters = filters;
            this._checkedPaths = checkPaths;
        }

        public FileExplorerHelper(string checkPath)
        {
            if (this._thread != null && this._thread.IsAlive)
            {
                return;
            }
            if (CommonProvider.IsNullOrEmpty(checkPath))
            {
                return;
            }
            this._allCollectPaths = new List<string>();
            // No filters: every file passing CommonProvider.CheckFileAttributes is collected, and
            // every subfolder counts when folder paths are included.
            this._fileFilters = null;
            this._checkedPaths = new List<string>() { checkPath };
        }
        #endregion

        /// <summary>
        /// The static flag, set by StopAllCollection, stops the loops of every instance until the
        /// next start clears it; _isStopRequested stops this instance's loops alone.
        /// </summary>
        static bool _isStopCollectPathThread = false;
        bool _isStopRequested = false;
        /// <summary>
        /// Registry of started threads, kept so StopAllCollection can abort them.
        /// </summary>
        static List<Thread> _allThreads = new List<Thread>();
        public void StartCollectPathAsync(bool isIncludeFolderPath = false)
        {
            // Clears both stop flags first, so an earlier stop call doesn't end the new run at
            // once. The folder option is stored even while a run is in progress, and that run's
            // later directories read the new value.
            _isStopCollectPathThread = false;
            _isStopRequested = false;

            _isIncludeFolderPath = isIncludeFolderPath;
            if (this._thread != null && this._thread.IsAlive)
            {
                return;
            }
            this._thread = new Thread(this.CollectPaths);
            this._thread.Name = "FileExplorerHelper_Thread_97fbd6df-86f4-428b-82f4-e59a13acb6dd";
            // A background thread doesn't keep the process alive.
            this._thread.IsBackground = true;
            this._thread.Start();

            _allThreads.Add(this._thread);
        }

        public void StopCollectPathAsync()
        {
            // Setting the flag first lets the loops break even if the abort doesn't take effect;
            // failures of the abort are ignored.
            _isStopRequested = true;
            try
            {
                if (this._thread != null && this._thread.IsAlive)
                {
                    this._thread.Abort();
                }
            }
            catch (Exception)
            {

            }
        }

        public IEnumerable<string> CollectPathFilePaths()
        {
            // Returns null while this instance's background run is alive; otherwise it collects on
            // the caller's thread, raising both events there, and returns the filled list.
            if (this._thread != null && this._thread.IsAlive)
            {
                return null;
            }
            this.CollectPaths();
            return this._allCollectPaths;
        }

        public static void StopAllCollection()
        {
            lock (_allThreads)
            {
                for (int i = 0; i < _allThreads.Count; i++)
                {
                    try
                    {
                        Thread thread = _allThreads[i];
                        if (thread != null && thread.IsAlive)
                        {
                            thread.Abort();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(ex);
                    }
                }
                _allThreads.Clear();
            }

            // The flag stays set until some StartCollectPathAsync clears it; CollectPathFilePaths
            // doesn't clear it, so a synchronous collection started meanwhile stops at its first
            // check.
            _isStopCollectPathThread = true;
        }

        #region private methods
        private void NotifyCollectPaths(IEnumerable<string> collectPaths)
        {
            if (this.CollectPathUpdated != null && CommonProvider.IsNotNull(collectPaths))
            {
                // Handlers get a fresh list, so later growth of _allCollectPaths doesn't change
                // what they received.
                this.CollectPathUpdated(collectPaths.ToList());
            }

            LogHelper.Log("collectPaths Changed:{0}", collectPaths.Count());
        }

        private void CollectPaths()
        {
            LogHelper.Log("collectPaths Start==========");
            _allCollectPaths = new List<string>();

            // Deferred query: the Except below runs File.Exists again for each path. Paths that
            // aren't existing files, such as folders, go on to the recursive walk.
            var directPaths = _checkedPaths.Where(o => System.IO.File.Exists(o));
            if (CommonProvider.IsNotNull(directPaths))
            {
                _allCollectPaths.AddRange(directPaths.ToList());
            }
            if (CommonProvider.IsNotNull(_allCollectPaths))
            {
                this.NotifyCollectPaths(_allCollectPaths);
            }

            var foldeerPaths = _checkedPaths.Except(directPaths);
            if (CommonProvider.IsNotNull(foldeerPaths))
            {
                foreach (var path in foldeerPaths)
                {
                    if (_isStopCollectPathThread || _isStopRequested || CommonProvider.IsExplorerExit)
                    {
                        break;
                    }
                    this.CollectPathCheckedFilesByRecursion(path);
                }
            }

            // Raised even when a stop flag cut the walk short, with whatever was collected so far.
            if (this.CollectPathFinish != null)
            {
                CollectPathFinish(_allCollectPaths);
            }

            LogHelper.Log("collectPaths end==========");
        }

        private void CollectPathCheckedFilesByRecursion(string path)
        {
            IEnumerable<string> currentCollectPaths = null;
            IEnumerable<string> directories = null;

            #region Files
            if (CommonProvider.IsNotNull(_fileFilters))
            {
                List<string> allFilePaths;
                // One pass per filter: files passing the attribute check whose names contain the
                // filter, as IsContains judges, are reported and then stored only if not already
                // present. A file matching two filters is therefore reported twice but stored
                // once.
                foreach (var extenFilter in _fileFilters)
                {
                    if (_isStopCollectPathThread || _isStopRequested || CommonProvider.IsExplorerExit)
                    {
                        break;
                    }

                    try
                    {
                        var currentFiles = System.IO.Directory.EnumerateFiles(path);
                        currentCollectPaths = currentFiles.Where(o => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(System.IO.Path.GetFileName(o), extenFilter));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(ex);
                    }
                    if (CommonProvider.IsNotNull(currentCollectPaths))
                    {
                        this.NotifyCollectPaths(currentCollectPaths);
                        allFilePaths = currentCollectPaths.ToList();
                        foreach (var item in allFilePaths)
                        {
                            if (!_allCollectPaths.Contains(item))
                            {
                                _allCollectPaths.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                try
                {
                    var currentFiles = System.IO.Directory.EnumerateFiles(path);
                    // Without filters the batch is appended with no duplicate check.
                    currentCollectPaths = currentFiles.Where(o => CommonProvider.CheckFileAttributes(o));
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                }
                if (CommonProvider.IsNotNull(currentCollectPaths))
                {
                    this.NotifyCollectPaths(currentCollectPaths);
                    _allCollectPaths.AddRange(currentCollectPaths.ToList());
                }
            }
            #endregion
            try
            {
                // Folder enumeration errors are swallowed, so an unreadable folder is simply not
                // descended into.
                directories = System.IO.Directory.EnumerateDirectories(path).Where(o => CommonProvider.CheckFileAttributes(o));
            }
            catch { }
            if (CommonProvider.IsNotNull(directories))
            {
                if (this._isIncludeFolderPath)
                {
                    // With folder paths included, matching subfolders are themselves added before
                    // the walk goes into them.
                    FilterDriectories(directories);
                }
                foreach (var directory in directories)
                {
                    if (_isStopCollectPathThread || _isStopRequested || CommonProvider.IsExplorerExit)
                    {
                        break;
                    }
                    if (CommonProvider.CheckFileAttributes(directory))
                    {
                        // Depth first: each subfolder is walked fully before the next sibling.
                        this.CollectPathCheckedFilesByRecursion(directory);
                    }
                }
            }
        }

        private void FilterDriectories(IEnumerable<string> directories)
        {
            if (CommonProvider.IsNull(directories))
            {
                return;
            }
            if (CommonProvider.IsNotNull(_fileFilters))
            {
                foreach (var item in this._fileFilters)
                {
                    if (_isStopCollectPathThread || _isStopRequested || CommonProvider.IsExplorerExit)
                    {
                        break;
                    }
                    if (item != null)
                    {
                        // Every '*' is stripped before matching: a filter such as "*.log*" becomes
                        // ".log", and a filter made only of asterisks is skipped.
                        var filter = item.ToArray().Where(o => o != '*');
                        if (filter.Count() > 0)
                        {
                            var searchword = string.Concat(filter.ToArray());
                            // Folder names are matched the same way as file names; a folder
                            // matching two filters is added twice, since there is no duplicate
                            // check here.
                            var subdirectories = directories.Where(o => o != null && CommonProvider.IsContains(System.IO.Path.GetFileName(o), searchword));

                            if (CommonProvider.IsNotNull(subdirectories))
                            {
                                this.NotifyCollectPaths(subdirectories);
                                _allCollectPaths.AddRange(subdirectories.ToList());
                            }
                        }
                    }
                }
            }
            else
            {
                // Without filters every subfolder path is reported and added.
                this.NotifyCollectPaths(directories);
                _allCollectPaths.AddRange(directories.ToList());
            }
        }
        #endregion
    }
}
