/*
 * Collects files whose extension is on a filter list, from a set of directories and all their
 * subdirectories, into an observable collection for binding. A caller fills StrFilterTypeList with
 * extensions and then calls Search. Search clears FileInfoList and walks each given directory.
 * AddFilesToCollection recurses into subfolders one level at a time and adds the matching files.
 * Errors on a single entry or subfolder are logged and skipped, so one unreadable folder does not
 * stop the scan.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using Utilities.Log;

namespace Dalvetia.Dashboard.SNSBLL
{
    class FilesSearchHelper:INotifyPropertyChanged 
    {
        /// <summary>
        /// File Filter Type List
        /// </summary>
        private List<string> strFilterTypeList = new List<string>();

        /// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public List<string> StrFilterTypeList
        {
            get { return strFilterTypeList; }
            set { strFilterTypeList = value; }
        }

        /// <summary>
        /// Protected Function - OnPropertyChanged
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// File Info List
        /// </summary>
        private ObservableCollection<FileInfo> fileInfoList = new ObservableCollection<FileInfo>();

        /// <summary>
        /// Files are added one at a time, so bound views update while the search is still running.
        /// </summary>
        public ObservableCollection<FileInfo> FileInfoList
        {
            get { return fileInfoList; }
            private set
            {
                fileInfoList = value; 
                OnPropertyChanged("FileInfoList");
            }
        }

        internal bool Search(DirectoryInfo[] directoryInfoList)
        {
            try
            {
                // Clearing first drops the results of a previous call, even if this call later
                // returns false partway through.
                FileInfoList.Clear();
                for (int i = 0; i < directoryInfoList.Length; i++)
                {
                    // A missing directory stops the search with false, but files already added
                    // from earlier directories stay in the collection.
                    if (!directoryInfoList[i].Exists)
                    {
                        return false;
                    }

                    IList<System.IO.FileSystemInfo> fileSystemInfoList = directoryInfoList[i].GetFileSystemInfos("*", System.IO.SearchOption.TopDirectoryOnly);

                    AddFilesToCollection(fileSystemInfoList);
                }
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, and the method still returns true with
                // whatever was collected.
                Loger.WriteLine(ex.ToString());
            }
            return true;
        }

        internal void Cancel()
        {
            return;
        }

        //Search directory recursively and add files to collection
        private void AddFilesToCollection(IList<System.IO.FileSystemInfo> lst)
        {
            //Throw exception if argu is null
            if (lst == null)
            {
                throw new ArgumentNullException("FileSystemInfo List is Null");
            }

            foreach (System.IO.FileSystemInfo fileSystemInfo in lst)
            {
                try
                {
                    if (fileSystemInfo is System.IO.DirectoryInfo)
                    {
                        var dirInfo = (System.IO.DirectoryInfo)fileSystemInfo;
                        try
                        {
                            // Recursing by hand with TopDirectoryOnly, instead of using
                            // AllDirectories, lets a subfolder that cannot be listed be logged and
                            // skipped while its siblings are still scanned.
                            AddFilesToCollection(dirInfo.GetFileSystemInfos("*", System.IO.SearchOption.TopDirectoryOnly));
                        }
                        catch (Exception e)
                        {
                            Loger.WriteLine("Get directory info excetion: " + e.Message);
                        }
                    }
                    else if (fileSystemInfo is System.IO.FileInfo && FileInfoList != null)
                    {
                        System.IO.FileInfo fileInfo = (System.IO.FileInfo)fileSystemInfo;
                        if (IsExtensionInFilter(fileInfo.Extension))
                        {
                            Loger.WriteLine("Find file, on the path of: " + fileInfo.DirectoryName);
                            FileInfoList.Add(fileInfo);
                        }
                    }
                }
                catch (Exception e)
                {
                    Loger.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// Matching is an exact, case-sensitive comparison against FileInfo.Extension, which
        /// includes the leading dot: a filter entry ".txt" matches "a.txt" but not "a.TXT" or an
        /// entry written as "txt".
        /// </summary>
        private bool IsExtensionInFilter(string extension)
        {
            return strFilterTypeList.Contains(extension);
        }
    }
}
