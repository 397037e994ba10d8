using System.Collections.Generic;
using NBEngineLib;
using Utilities;

namespace Ellemex.BackItUp.Models
{
    /// <summary>
    /// One entry of a plan's sources or targets (the engine's IPathListItem): a kind of files
    /// (documents, music...) or a target, with its paths.
    /// </summary>
    public class PathListItemWrapper
    {
        /// <summary>An empty entry, to be filled by its creator.</summary>
        public PathListItemWrapper()
        {
        }

        /// <summary>The entry that the engine's item holds.</summary>
        public PathListItemWrapper(IPathListItem item)
        {
            MyFiletype = (PATHLIST_TYPE)System.Convert.ToInt32(item.GetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE));
            IsDefault = System.Convert.ToBoolean(item.GetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT));
            IsExcluded = System.Convert.ToBoolean(item.GetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED));
            INBCollection paths = item.GetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS) as INBCollection;
            if (paths != null)
            {
                Paths = new List<PathItemWrapper>();
                NBCollectionWrapper.ConvertAll<PathItemWrapper, IPathItem>(paths, Paths, path => new PathItemWrapper(path));
                UtilityFunctions.DisposeCOMObject(paths);
            }
        }

        /// <summary>The kind of files of a source entry.</summary>
        public PATHLIST_TYPE MyFiletype { get; set; }

        /// <summary>True for a kind's default folders (not ones the user chose).</summary>
        public bool IsDefault { get; set; }

        /// <summary>True when the entry's paths are left out of the plan.</summary>
        public bool IsExcluded { get; set; }

        /// <summary>The entry's paths.</summary>
        public List<PathItemWrapper> Paths { get; set; }

        /// <summary>
        /// The engine's item for the entry (for the plan's collections).
        /// </summary>
        public static IPathListItem Converter(PathListItemWrapper wrapper)
        {
            IPathListItem item = new PathListItem();
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, wrapper.MyFiletype);
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, wrapper.IsDefault);
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, wrapper.IsExcluded);
            if (wrapper.Paths != null)
            {
                INBCollection paths = NBCollectionWrapper.ConvertAll<PathItemWrapper, IPathItem>(wrapper.Paths, PathItemWrapper.Converter);
                item.SetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, paths);
                UtilityFunctions.DisposeCOMObject(paths);
            }
            return item;
        }
    }
}
