using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// A site or cloud drive as the dashboard shows it: which site it is, and whether the user can
    /// share to it and save from it.
    /// </summary>
    public class BaseService : SNSFileStructuresComponent
    {
        /// <summary>
        /// A service beneath parent.
        /// </summary>
        public BaseService(SNSFileStructuresComponent parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// A service beneath parent, with the data of its node in the tree.
        /// </summary>
        public BaseService(SNSFileStructuresComponent parent, long handle, string name, string tag, string description, string entryID, int rank)
            : this(parent)
        {
            Handle = handle;
            Name = name;
            Tag = tag;
            Description = description;
            EntryID = entryID;
            Rank = rank;
        }

        /// <summary>
        /// The node that the service hangs beneath.
        /// </summary>
        public SNSFileStructuresComponent Parent { get; private set; }

        /// <summary>
        /// The node's handle.
        /// </summary>
        public long Handle { get; private set; }

        /// <summary>
        /// The node's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The node's tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// The node's description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The node's entry id.
        /// </summary>
        public string EntryID { get; private set; }

        /// <summary>
        /// The node's place among its siblings.
        /// </summary>
        public int Rank { get; private set; }

        /// <summary>
        /// The site or cloud drive.
        /// </summary>
        public SnsSite SnsSite { get; set; }

        /// <summary>
        /// Whether the user can share to it.
        /// </summary>
        public bool IsUploadSupported { get; set; }

        /// <summary>
        /// Whether the user can save from it.
        /// </summary>
        public bool IsDownloadSupported { get; set; }

        /// <summary>
        /// Turns the service on or off as the feature settings say: sharing and saving both follow
        /// isEnabled.
        /// </summary>
        public virtual void SetServiceIsEnabled(bool isEnabled)
        {
            IsUploadSupported = isEnabled;
            IsDownloadSupported = isEnabled;
        }
    }
}
