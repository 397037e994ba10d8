using System;
using System.Collections.Generic;


namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    /// <summary>
    /// The arguments for the changed event
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        IEnumerable<MediaObjectId> changedIds;

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="changedIds">The changed ids</param>
        public DataChangedEventArgs(IEnumerable<MediaObjectId> changedIds)
        {
            // The sequence is kept by reference and not copied. A lazy sequence is evaluated again
            // by each reader, and null is passed through.
            this.changedIds = changedIds;
        }

        /// <summary>
        /// The changed ids per interface
        /// </summary>
        public IEnumerable<MediaObjectId> ChangedIds
        {
            get { return changedIds; }
        }
    }
}
