using System;
using System.Collections.Generic;

using NBEngineLib;
using BackItUp.Common;
using System.Collections.ObjectModel;
using Ellemex.BackItUp.Models;
using Utilities;

namespace Dalvetia.Dashboard
{
    /// <summary>
    /// One node in the tree of checkable file categories. A node is checked (true), unchecked
    /// (false), or partly checked (null) when its children disagree.
    /// </summary>
    public class FileTypeItem : ModelBase
    {
        private FileTypeItem _parent;
        private ObservableCollection<FileTypeItem> _childItems;

        private bool? _isChecked = false;

        /// <summary>
        /// Create a filetype item
        /// </summary>
        /// <param name="parent">parent item</param>
        /// <param name="eType">my filetype</param>
        /// <param name="name">my name</param>
        /// <param name="description">my description</param>
        /// <param name="isVisible">Optional. indicate whether is visible in UI</param>
        public FileTypeItem(FileTypeItem parent, PATHLIST_TYPE eType, string name, string description, bool isVisible = true)
        {
            _parent = parent;
            this.MyFiletype = eType;
            this.Name = name; 
            this.Description = description;
            // New items start on the engine's default folders until a caller clears this.
            this.IsDefault = true;
            this.IsVisible = isVisible;
        }

        public string Tooltip
        {
            get
            {
                string tooltip = this.Description;
                // AllLocalFiles has no default folder list to show, so its tooltip stays the plain
                // description.
                List<string> defPaths = MyFiletype == PATHLIST_TYPE.AllLocalFiles ? null : GetDefaultPaths(MyFiletype);
                if (defPaths != null && defPaths.Count > 0)
                {
                    string pathsDisplay = string.Empty;
                    // Each path is followed by CRLF, so the list ends with a line break. For
                    // "C:\A" and "C:\B" the text is "C:\A\r\nC:\B\r\n".
                    defPaths.ForEach((item) =>
                    {
                        pathsDisplay += item;
                        pathsDisplay += "\r\n";
                    });

                    tooltip = string.Format(UtilityFunctions.LoadString("IDS_CONTENTOF_A_PATH"), pathsDisplay);
                }

                return tooltip;
            }
        }

        /// <summary>
        /// paths for this filetype
        /// </summary>
        public List<string> Paths { get; set; }

        /// <summary>
        /// The folder that holds all the paths (for the personal files: the user's own folder);
        /// null when there are none. Setting it makes that folder the one path.
        /// </summary>
        public string Path
        {
            get
            {
                if (Paths == null || Paths.Count == 0)
                {
                    return null;
                }

                string folder = Paths[0];
                while (folder != null && !Paths.TrueForAll(path => UtilityFunctions.IsPathIncluded(folder, path)))
                {
                    folder = System.IO.Path.GetDirectoryName(folder);
                }
                return folder;
            }
            set { Paths = new List<string> { value }; }
        }

        /// <summary>
        /// The extensions of the filetype's files, each followed by a comma ("jpg,png,")
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// indicate whether is default paths
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// The filetype
        /// </summary>
        public PATHLIST_TYPE MyFiletype { get; private set; }

        /// <summary>
        /// Indicate whether is visible in UI; Some internal filetypes do not need to be displayed
        /// </summary>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// This will be hooked on checkbox.IsChecked 
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // The early return keeps repeated binding writes from cascading through the tree
                // again.
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;

                // Children are pushed first, then the parent chain is recomputed. Because this
                // item has children, its own value is then rederived from them, and a null set
                // here can come back as true or false.
                OnChangeChildCheckedStatus();
                OnChangeParentCheckedStatus();

                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// The display name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Get backup engine PathListItem. This will be set to backup source
        /// </summary>
        /// <returns></returns>
        public IPathListItem GetIPathListItem()
        {
            IPathListItem pathListItem = new PathListItem();
            pathListItem.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, MyFiletype);
            pathListItem.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, IsDefault);
            // Excluded is the inverse of the check state, and a partly checked item counts the same
            // as unchecked.
            pathListItem.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, !IsChecked.HasValue || IsChecked == false);
            // Paths goes straight into the conversion with no null check, so it should be set
            // before this call.
            INBCollection pathCollection = NBCollectionWrapper.ConvertAll<string, IPathItem>(Paths, PathItemWrapper.Converter);
            pathListItem.SetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, pathCollection);
            // The path collection is released here after being handed to the item. The returned
            // item belongs to the caller.
            UtilityFunctions.DisposeCOMObject(pathCollection);
            return pathListItem;
        }

        /// <summary>
        /// The child items; null for a leaf
        /// </summary>
        public ObservableCollection<FileTypeItem> ChildItems
        {
            get { return _childItems; }
        }

        /// <summary>
        /// Add child item
        /// </summary>
        /// <param name="item"></param>
        public void AddChild(FileTypeItem item)
        {
            // The child list is created on the first add, so leaf items keep a null list.
            if (this._childItems == null)
            {
                this._childItems = new ObservableCollection<FileTypeItem>();
            }

            this._childItems.Add(item);
        }

        /// <summary>Indicate whether a path is in this filetype including sub-folders</summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsPathIncluded(string path)
        {
            if (this.Paths == null)
            {
                return false;
            }

            foreach (string mypath in Paths)
            {
                if (UtilityFunctions.IsPathIncluded(mypath, path))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks the engine for the folders of this file type. Returns null when the engine gives no
        /// collection and an empty list when it has none.
        /// </summary>
        public static List<string> GetDefaultPaths(PATHLIST_TYPE eType)
        {
            INBCollection collection = BackItUp.App.NBEngine.GetCollection2(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_PATHS_OF_FILE_TYPE, eType) as INBCollection;
            if (collection != null)
            {
                List<string> paths = new List<string>();
                NBCollectionWrapper.ConvertAll<string, string>(collection, paths, null);
                UtilityFunctions.DisposeCOMObject(collection);

                return paths;
            }

            return null;
        }

        public bool IsMyPathsIncluded(IEnumerable<string> collection)
        {
            if (collection == null)
            {
                return false;
            }

            // A null enumerator, an empty collection or an empty path list all count as not
            // included.
            var enumeration = collection.GetEnumerator();
            if (enumeration == null)
            {
                return false;
            }

            enumeration.Reset();
            if (!enumeration.MoveNext())
            {
                return false;
            }

            bool isIncluded = false;
            // Default items check the engine's current folders, not the stored Paths.
            List<string> usedPaths = IsDefault ? GetDefaultPaths(this.MyFiletype) : this.Paths;
            if (usedPaths != null && usedPaths.Count > 0)
            {
                // True only if every used path lies under at least one entry of the collection.
                // One miss stops the search.
                isIncluded = true;
                foreach (string path in usedPaths)
                {
                    bool found = false;
                    // Rewinds to scan the whole collection again for each path. Enumerators that
                    // cannot Reset will throw here.
                    enumeration.Reset();
                    while (enumeration.MoveNext())
                    {
                        if (UtilityFunctions.IsPathIncluded(enumeration.Current, path))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        isIncluded = false;
                        break;
                    }
                }
            }

            return isIncluded;
        }

        private void OnChangeChildCheckedStatus()
        {
            if (_childItems != null)
            {
                foreach (var v in _childItems)
                {
                    // Under a hidden parent, children copy its state exactly, even null. Under a
                    // visible parent, a null state leaves each child as it is. The backing field
                    // is set directly so that children do not trigger the parent recalculation for
                    // every item.
                    v._isChecked = !this.IsVisible ? this.IsChecked : (!this.IsChecked.HasValue ? v.IsChecked : this.IsChecked.Equals(true) ? true : false);
                    v.OnPropertyChanged("IsChecked");
                    v.OnChangeChildCheckedStatus();
                }
            }
        }

        /// <summary>
        /// Rederives this item from its children, then walks up to the root. An item with no
        /// children keeps its own value.
        /// </summary>
        private void OnChangeParentCheckedStatus()
        {
            if (_childItems != null)
            {
                bool all_checked = true;
                bool all_unchecked = true;
                foreach (var v in _childItems)
                {
                    // With one child checked and one unchecked, both flags end false and the item
                    // becomes null.
                    all_checked = all_checked && (v.IsChecked.Equals(true));
                    all_unchecked = all_unchecked && (v.IsChecked.Equals(false));
                }
                _isChecked = all_checked ? true : (all_unchecked ? false : (bool?)null);
                OnPropertyChanged("IsChecked");
            }

            if (_parent != null)
            {
                _parent.OnChangeParentCheckedStatus();
            }
        }

        private void OnParentCheckedStatusChanged()
        {
            if (_parent == null)
            {
                return;
            }

            // A partly checked parent leaves this value as it is. Otherwise this item takes the
            // parent's true or false.
            _isChecked = !_parent.IsChecked.HasValue ? _isChecked : _parent.IsChecked.Equals(true) ? true : false;

            OnPropertyChanged("IsChecked");
        }
    }
}
