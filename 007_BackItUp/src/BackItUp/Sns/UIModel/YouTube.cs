using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// Local model for the YouTube service.
    /// </summary>
    public class YouTube : BaseService
    {
        /// <summary>
        /// The service beneath parent.
        /// </summary>
        public YouTube(SNSFileStructuresComponent parent)
            : base(parent)
        {
            SnsSite = SnsSite.Youtube;
        }
    }
}
