using Dalvetia.Dashboard.Contract.DataItem;
using BackItUp.Sns.LogLayer;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// Represents the Dropbox service entry: both constructors fix SnsSite to Dropbox, and enabling
    /// or disabling the service controls only upload support.
    /// </summary>
    public class Dropbox : BaseService
    {
        public Dropbox(SNSFileStructuresComponent parent)
            : base(parent)
        {
            this.SnsSite = SnsSite.Dropbox;
            // The parent-only constructor starts with download support on, unlike the full
            // constructor below.
            IsDownloadSupported = true;
        }

        public Dropbox(SNSFileStructuresComponent parent, long handle, string name, string tag, string description, string entryID, int rank)
            : base(parent, handle, name, tag, description, entryID, rank)
        {
            this.SnsSite = SnsSite.Dropbox;
            IsDownloadSupported = false;
        }

        public override void SetServiceIsEnabled(bool isEnabled)
        {
            if(isEnabled)
            {
                IsUploadSupported = true;
            }
            else
            {
                IsUploadSupported = false;
            }
            
            // Download support is cleared whether the service is enabled or disabled, overriding
            // the true set by the parent-only constructor.
            IsDownloadSupported = false;
        }
    }
}
