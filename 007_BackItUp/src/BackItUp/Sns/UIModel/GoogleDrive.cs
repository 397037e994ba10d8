using Dalvetia.Dashboard.Contract.DataItem;
using BackItUp.Sns.LogLayer;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// Represents the Google Drive service entry: both constructors fix SnsSite to GoogleDrive and
    /// turn download support off, and enabling or disabling the service controls only upload
    /// support.
    /// </summary>
    public class GoogleDrive : BaseService
    {
        public GoogleDrive(SNSFileStructuresComponent parent)
            : base(parent)
        {
            this.SnsSite = SnsSite.GoogleDrive;
            IsDownloadSupported = false;
        }

        public GoogleDrive(SNSFileStructuresComponent parent, long handle, string name, string tag, string description, string entryID, int rank)
            : base(parent, handle, name, tag, description, entryID, rank)
        { 
            this.SnsSite = SnsSite.GoogleDrive;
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
            // Download support is cleared on every call, so enabling the service never turns
            // downloads on.
            IsDownloadSupported = false;
        }
    }
}
