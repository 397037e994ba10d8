using System.Collections.Generic;
using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    /// <summary>
    /// What the share wizard gathers from step to step: the service and the files to share.
    /// </summary>
    public class ShareJobData
    {
        private readonly List<UploadFile> list = new List<UploadFile>();

        /// <summary>
        /// The service to share to.
        /// </summary>
        public BaseService Service { get; set; }

        /// <summary>
        /// The files to share.
        /// </summary>
        public IList<UploadFile> List
        {
            get { return list; }
        }
    }
}
