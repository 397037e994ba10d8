/*
 * Defines the WCF contract: a session is required so each client keeps its own PerSession service
 * instance, and a duplex callback contract lets the service push CallbackData to the client. The
 * operations match DEVIFService one to one, which reports failure through false, null or Unknown
 * results rather than faults.
 */
using System.ServiceModel;

namespace Dalvetia.Dashboard.DEVIFService
{
  public interface IDEVIFServiceCallback
  {
    /// <summary>
    /// One-way, so the service sends the data without waiting for the client to process it or
    /// reply.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void OnCallback(CallbackData data);
  }

  [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IDEVIFServiceCallback))]
  public interface IDEVIFService
  {
    [OperationContract]
    bool SetLedStatus(LedStatus ledStatus);

    [OperationContract]
    LedStatus GetLedStatus();

    [OperationContract]
    DiskPowerState GetPowerState(string deviceId, bool getDefaultValue);

    [OperationContract]
    DiskPowerState GetSelectedDevicePowerSettings(bool getDefaultValue);

    [OperationContract]
    bool SetPowerState(DiskPowerState diskPowerState);

    [OperationContract]
    DeviceInfo GetDeviceInfo(string deviceId);

    [OperationContract]
    bool SendDiagnostic(DeviceDiagnostic deviceDiagnostic);

    [OperationContract]
    DeviceDiagnosticStatus PullDiagnosticStatus(DeviceDiagnostic deviceDiagnostic);

    [OperationContract]
    bool SetSelected(string deviceId);

    [OperationContract]
    LedStatus GetCapacityLedStatus();

    [OperationContract]
    bool SetCapacityLedStatus(CapacityLedStatus capacityLedStatus);

    [OperationContract]
    bool RefreshDeviceCapacityLedStatus(string deviceId, int percentFilled);
  }
}
