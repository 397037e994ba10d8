/*
 * Request contract a client sends to SendDiagnostic and PullDiagnosticStatus to describe the
 * selected device; its four flags become the native call's bool arguments. All default to false,
 * and PullDiagnosticStatus does not pass IsMini on.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public class DeviceDiagnostic
  {
    private bool _isSAT;
    private bool _isMini;
    private bool _isRaid0Supported;
    private bool _isRaid01Supported;

    [DataMember]
    public bool IsSAT
    {
      get { return _isSAT; }
      set { _isSAT = value; }
    }

    [DataMember]
    public bool IsMini
    {
      get { return _isMini; }
      set { _isMini = value; }
    }

    [DataMember]
    public bool IsRaid0Supported
    {
      get { return _isRaid0Supported; }
      set { _isRaid0Supported = value; }
    }

    [DataMember]
    public bool IsRaid01Supported
    {
      get { return _isRaid01Supported; }
      set { _isRaid01Supported = value; }
    }
  }
}
