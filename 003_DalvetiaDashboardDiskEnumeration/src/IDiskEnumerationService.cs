/*
 * Defines a session-based duplex contract: the client asks for the disk list through
 * GetAllExternalDas, and the service reports disk arrivals and removals back through one-way
 * callback operations that send no reply.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace Dalvetia.Dashboard.DiskEnumerationService
{
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IDiskEnumerationServiceCallback))]
    public interface IDiskEnumerationService
    {
        [OperationContract]
        List<DasBasicPart> GetAllExternalDas();
    }

    public interface IDiskEnumerationServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void RemovableDiskAddedCallback(DasBasicPart disk);

        [OperationContract(IsOneWay = true)]
        void RemovableDiskRemovedCallback(DasBasicPart disk);
    }
}
