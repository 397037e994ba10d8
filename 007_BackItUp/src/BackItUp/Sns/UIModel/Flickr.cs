using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// Local model for the Flickr service.
    /// </summary>
    public class Flickr : BaseService
    {
        /// <summary>
        /// The service beneath parent.
        /// </summary>
        public Flickr(SNSFileStructuresComponent parent)
            : base(parent)
        {
            SnsSite = SnsSite.Flickr;
        }
    }
}
