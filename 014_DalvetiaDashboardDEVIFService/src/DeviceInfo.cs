/*
 * Serializable snapshot of device attributes that GetDeviceInfo builds from the unmanaged
 * DeviceAttributes record and returns to the client. Strings come from the record's fixed-length
 * buffers, byte flags become bools that are true only for the value 1, and the 16-bit PID and VID
 * are held as int. The class does no validation or conversion of its own; each property is a plain
 * field accessor, and GetDeviceInfo returns null in place of an instance when the native read
 * fails.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public class DeviceInfo
  {
    private string _driveLetter;
    private string _productId;
    /// <summary>
    /// Filled from the record's cPID buffer, which has the same maximum length as the product id.
    /// </summary>
    private string _cPId;
    private string _serialNo;
    private string _revision;
    private bool _powerSupported;
    private bool _ledSupported;
    private bool _capacityLedSupported;
    private bool _smartSupported;
    private bool _sat;
    private bool _mini;
    private bool _raid0Supported;
    private bool _raid01Supported;
    /// <summary>
    /// PID and VID carry UInt16 values, so they range from 0 to 65535 despite the int type.
    /// </summary>
    private int _pId;
    private int _vId;
    /// <summary>
    /// Set from the record's VSPID byte, true only when that byte equals 1.
    /// </summary>
    private bool _vSPId;

    [DataMember]
    public string DriveLetter
    {
      get { return _driveLetter; }
      set { _driveLetter = value; }
    }

    [DataMember]
    public string ProductID
    {
      get { return _productId; }
      set { _productId = value; }
    }

    [DataMember]
    public string CPId
    {
      get { return _cPId; }
      set { _cPId = value; }
    }

    [DataMember]
    public string SerialNo
    {
      get { return _serialNo; }
      set { _serialNo = value; }
    }

    [DataMember]
    public string Revision
    {
      get { return _revision; }
      set { _revision = value; }
    }

    [DataMember]
    public bool PowerSupported
    {
      get { return _powerSupported; }
      set { _powerSupported = value; }
    }

    [DataMember]
    public bool LedSupported
    {
      get { return _ledSupported; }
      set { _ledSupported = value; }
    }

    [DataMember]
    public bool CapacityLedSupported
    {
      get { return _capacityLedSupported; }
      set { _capacityLedSupported = value; }
    }

    [DataMember]
    public bool SmartSupported
    {
      get { return _smartSupported; }
      set { _smartSupported = value; }
    }

    [DataMember]
    public bool Sat
    {
      get { return _sat; }
      set { _sat = value; }
    }

    [DataMember]
    public bool Mini
    {
      get { return _mini; }
      set { _mini = value; }
    }

    [DataMember]
    public bool Raid0Supported
    {
      get { return _raid0Supported; }
      set { _raid0Supported = value; }
    }

    [DataMember]
    public bool Raid01Supported
    {
      get { return _raid01Supported; }
      set { _raid01Supported = value; }
    }

    [DataMember]
    public int PID
    {
      get { return _pId; }
      set { _pId = value; }
    }

    [DataMember]
    public int VID
    {
      get { return _vId; }
      set { _vId = value; }
    }

    [DataMember]
    public bool VSPID
    {
      get { return _vSPId; }
      set { _vSPId = value; }
    }
  }
}
