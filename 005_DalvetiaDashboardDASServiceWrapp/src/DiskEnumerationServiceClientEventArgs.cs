/*
 * Holds the disk reported by an added or removed callback, fixed at construction and exposed
 * read-only through the DasBasicPart property.
 */
using System;
using Dalvetia.Dashboard.DASServiceWrapper.DiskEnumerationService;

namespace Dalvetia.Dashboard.DASServiceWrapper
{
    public class DiskEnumerationServiceClientEventArgs : EventArgs
    {
        readonly DasBasicPart _dasBasicPart;

        public DiskEnumerationServiceClientEventArgs(DasBasicPart dasBasicPart)
        {
            _dasBasicPart = dasBasicPart;
        }

        public DasBasicPart DasBasicPart
        {
            get { return _dasBasicPart; }
        }
    }
}
