/*
 * Collects files that match a list of wildcard filters under a set of root entries on a background
 * thread, raising CollectDataUpdate for each batch found and CollectDataFinish when the walk ends.
 * StartCollectPathAsync starts the worker unless one is still alive. StopCollectPathAsync sets a
 * stop flag that every loop checks and aborts the thread until it exits. The walk is depth-first:
 * for each directory it runs each filter through EnumerateFiles, then recurses into
 * subdirectories. When folder paths are included, it also reports directories whose names contain
 * a filter's text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;

namespace Dalvetia.Dashboard.FileExplorer
{
    /// <summary>
    /// Serach checked items under root items
    /// </summary>
    public class SearchHelper
    {
        #region Events define

        /// <summary>
        /// Raised on the worker thread, so handlers that touch UI must marshal the call themselves.
        /// </summary>
        public event CollectDataUpdateEventHandle CollectDataUpdate;
        public event CollectDataFinishEventHandle CollectDataFinish;
        public event CollectEventHandle CollectPathStarted;

        #endregion

        #region Fields

        Thread _thread;

        /// <summary>
        /// Checked by every loop in the walk; StopCollectPathAsync sets it and
        /// StartCollectPathAsync clears it.
        /// </summary>
        bool _isStopCollectPathThread = false;
        /// <summary>
        /// Id of the most recently started worker; CollectPaths compares its own id against it
        /// between roots and stops when they differ.
        /// </summary>
        int _currentThreadID = 0;
        bool isIncludeFolderPath = false;

        List<string> _fileFilters = new List<string>();
        List<Interface.FileExplorerData> _checkedPaths = new List<Interface.FileExplorerData>();

        #endregion

        #region Construct

        /// <summary>
        /// If either list is null, the constructor keeps the empty defaults, so a later start walks
        /// nothing and raises only CollectDataFinish. Non-null lists are stored by reference, not
        /// copied.
        /// </summary>
        public SearchHelper(List<Interface.FileExplorerData> checkPaths, List<string> filters)
        {
            if (_thread != null && _thread.IsAlive)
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
            _fileFilters = filters;
            _checkedPaths = checkPaths;
        }

        #endregion

        #region Public Methods

        public void StartCollectPathAsync(bool isIncludeFolderPath = false)
        {
            LogHelper.Log("SearchHelper start");
            // These assignments come before the alive check, so calling Start during a running
            // walk clears a pending stop and changes isIncludeFolderPath for that walk without
            // starting a second thread.
            _isStopCollectPathThread = false;
            this.isIncludeFolderPath = isIncludeFolderPath;
            if (_thread != null && _thread.IsAlive)
            {
                return;
            }
            _thread = new Thread(new ParameterizedThreadStart(CollectPaths));
            _thread.Name = "SearchHelper Thread";
            _thread.IsBackground = true;
            // The id is read before Start and passed as the thread argument, so the worker knows
            // which run it belongs to.
            _currentThreadID = _thread.ManagedThreadId;
            _thread.Start(_currentThreadID);
        }

        public void StopCollectPathAsync()
        {
            LogHelper.Log("SearchHelper stop");
            _isStopCollectPathThread = true;
            try
            {
                // Abort is retried every 10 ms until the thread is no longer alive; any exception
                // from Abort ends the loop and is discarded.
                while (_thread != null && _thread.IsAlive)
                {
                    _thread.Abort();
                    Thread.Sleep(10);
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

        #region Private Methods

        void NotifyCollectDatas(IEnumerable<Interface.FileExplorerData> allCollectDatas)
        {
            if (CollectDataUpdate != null)
            {
                CollectDataUpdate(allCollectDatas);
            }
            // Count() enumerates the sequence again after the handlers have run, so a deferred
            // query is evaluated a second time here.
            LogHelper.Log("collectPaths Changed:{0}", allCollectDatas.Count());
        }

        void CollectPaths(object parms)
        {
            LogHelper.Log("collectPaths Start==========");
            int threadID = (int)parms;
            if (isIncludeFolderPath)
            {
                // The root entries are matched against the filters before the walk, so a root
                // whose name contains a search word is reported itself.
                this.FilterDriectories(_checkedPaths);
            }
            foreach (var item in _checkedPaths)
            {
                //Break point for start new thread and stop previous.
                if (threadID != _currentThreadID || _isStopCollectPathThread)
                {
                    break;
                }
                CollectPathCheckedFilesByRecursion(item);
            }

            // Raised after the loop whether every root was walked or the loop broke on the stop
            // flag or a newer run id.
            if (CollectDataFinish != null)
            {
                CollectDataFinish();
            }

            LogHelper.Log("collectPaths end==========");
        }

        void CollectPathCheckedFilesByRecursion(Interface.FileExplorerData data)
        {
            IEnumerable<Interface.FileExplorerData> files = null;
            IEnumerable<Interface.FileExplorerData> dirs = null;
            // There is one EnumerateFiles call and one update event per filter. Breaking on stop
            // still lets the directory enumeration below run, but its loop then exits at once.
            foreach (var filter in _fileFilters)
            {
                if (_isStopCollectPathThread || CommonProvider.IsExplorerExit)
                {
                    break;
                }
                files = data.EnumerateFiles(filter);
                if (CommonProvider.IsNotNull(files))
                {
                    NotifyCollectDatas(files);
                }
            }
            dirs = data.EnumerateDirectories(string.Empty);
            if (CommonProvider.IsNotNull(dirs))
            {
                if (this.isIncludeFolderPath)
                {
                    this.FilterDriectories(dirs);
                }
                foreach (var subdata in dirs)
                {
                    if (_isStopCollectPathThread || CommonProvider.IsExplorerExit)
                    {
                        break;
                    }
                    // A subdirectory that fails CheckFileAttributes is skipped entirely: neither
                    // its files nor its nested folders are visited.
                    if (CommonProvider.CheckFileAttributes(subdata.FullPath))
                    {
                        CollectPathCheckedFilesByRecursion(subdata);    // loop
                    }
                }
            }
        }

        /// <summary>
        /// Builds each search word by removing every '*' from a filter. For example, "*.txt"
        /// becomes ".txt" and "*report*" becomes "report", while "*" becomes empty and is skipped.
        /// Directories whose DisplayName file-name part contains the word are reported as one batch
        /// per filter.
        /// </summary>
        void FilterDriectories(IEnumerable<Interface.FileExplorerData> directories)
        {
            if (CommonProvider.IsNull(directories))
            {
                return;
            }
            foreach (var filter in this._fileFilters)
            {
                if (_isStopCollectPathThread || CommonProvider.IsExplorerExit)
                {
                    break;
                }
                //get searchword
                if (filter != null)
                {
                    var containWords = from o in filter.ToArray() where o != '*' select o;
                    if (containWords.Count() > 0)
                    {
                        var searchword = string.Concat(containWords.ToArray());
                        // The query is deferred: it runs when handlers enumerate it and again in
                        // the Count inside NotifyCollectDatas.
                        var childDirs = from o in directories
                                         where o != null && CommonProvider.IsContains(System.IO.Path.GetFileName(o.DisplayName), searchword)
                                         select o;
                        if (CommonProvider.IsNotNull(childDirs))
                        {
                            NotifyCollectDatas(childDirs);
                        }
                    }
                }
            }
        }

        #endregion

    }
}
