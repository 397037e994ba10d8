using System.Collections.Generic;

namespace Dalvetia.Dashboard.FileExplorer.Interface
{
    /// <summary>The tree's selected folder changed.</summary>
    public delegate void SelectedPathChangeEventHandle(FileExplorerData data);

    /// <summary>A folder of the tree was checked or unchecked (null: partly checked).</summary>
    public delegate void CheckedItemChangeEventHandle(FileExplorerData data, bool? isChecked);

    /// <summary>The user selected the folder chosedPath in the tree.</summary>
    public delegate void ChosePathChangeEventHandle(string chosedPath);

    /// <summary>The tree finished building.</summary>
    public delegate void FileExplorerLoadingCompletedEventhandle();

    /// <summary>Items of the file view were checked by a drop.</summary>
    public delegate void ItemCheckedEventHandle();

    /// <summary>A folder or file of the file view was checked or unchecked.</summary>
    public delegate void ChildItemCheckedEventHandle(string path, bool isFolder, bool isChecked);

    /// <summary>The file view went into another folder.</summary>
    public delegate void CurrentDirectoryChangedEventHandle(string path);

    /// <summary>The explorer's selected folder changed.</summary>
    public delegate void FilesExplorerSelectedPathChangeEventHandle(string path);

    /// <summary>The explorer's checked folders and files changed.</summary>
    public delegate void FileExplorerCheckedItemChangeEventhandle();

    /// <summary>A file of the explorer changed.</summary>
    public delegate void FileExplorerFileChangeEventhandle(string path);

    /// <summary>The explorer's search finished.</summary>
    public delegate void FileExplorerSearchEventhandle();
}

namespace Dalvetia.Dashboard.FileExplorer
{
    /// <summary>A search found these entries.</summary>
    public delegate void CollectDataUpdateEventHandle(IEnumerable<Interface.FileExplorerData> datas);

    /// <summary>A search ended (finished or stopped).</summary>
    public delegate void CollectDataFinishEventHandle();

    /// <summary>A search started.</summary>
    public delegate void CollectEventHandle();

    /// <summary>A collection of checked files found these paths.</summary>
    public delegate void CollectPathUpdateEventHandle(List<string> paths);

    /// <summary>A collection of checked files ended with all the paths it found.</summary>
    public delegate void CollectPathFinishEventHandle(List<string> paths);
}
