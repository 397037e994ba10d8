/*
 * Represents a Facebook entry built on BaseService. Both constructors hand their values to the
 * base class and then fix SnsSite to Facebook.
 */
using BackItUp.Sns.UIModel;
using Dalvetia.Dashboard.Contract.DataItem;

namespace BackItUp.Sns.UIModel
{
    public class Facebook : BaseService
    {
        /// <summary>
        /// This form passes handle 0, an empty name, tag, description and entry ID, and rank 1 to
        /// the base constructor.
        /// </summary>
        public Facebook(SNSFileStructuresComponent parent)
            : base(parent, 0, "", "", "", "", 1)
        {
            SnsSite = SnsSite.Facebook;
        }

        public Facebook(SNSFileStructuresComponent parent, 
                                    long handle, 
                                    string name, 
                                    string tag, 
                                    string description, 
                                    string entryID,
                                    int rank)
            : base(parent, handle, name, tag, description, entryID, rank)
        {
            SnsSite = SnsSite.Facebook;
        }
    }
}
