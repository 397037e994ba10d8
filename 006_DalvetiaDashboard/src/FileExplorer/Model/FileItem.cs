using System;
using System.Windows.Media;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard.FileExplorer.Model
{
    /// <summary>
    /// A folder or file of the explorer's file view, with its check box.
    /// </summary>
    public class FileItem : ModelBase
    {
        private bool isChecked;

        /// <summary>The view's item of an entry of the data source.</summary>
        public FileItem(FileExplorerData data)
        {
            FileExplorerData = data;
            FullPath = data.FullPath;
            DisplayName = data.DisplayName;
            IsFolder = data.IsFolder;
            Size = data.Size;
            LastModifyTime = data.LastModifyTime;
            FileType = data.FileType;
        }

        /// <summary>The entry of the data source.</summary>
        public FileExplorerData FileExplorerData { get; private set; }

        /// <summary>The path.</summary>
        public string FullPath { get; private set; }

        /// <summary>The name shown.</summary>
        public string DisplayName { get; private set; }

        /// <summary>Whether the item is a folder.</summary>
        public bool IsFolder { get; private set; }

        /// <summary>Whether the item is a file: the view sorts folders and files apart by it.</summary>
        public bool IsFile
        {
            get { return !IsFolder; }
        }

        /// <summary>The size in bytes; -1 for a folder.</summary>
        public long Size { get; private set; }

        /// <summary>The time of the last change.</summary>
        public DateTime LastModifyTime { get; private set; }

        /// <summary>The type name.</summary>
        public string FileType { get; private set; }

        /// <summary>The icon as the view shows it; null without one.</summary>
        public ImageSource Icon
        {
            get { return FileExplorerStyle.ToImageSource(FileExplorerData.Icon); }
        }

        /// <summary>Whether the item is checked.</summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
