/*
 * Reply from PullDiagnosticStatus carrying the native progress percent and status code as
 * received; a null reply signals failure instead.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public class DeviceDiagnosticStatus
  {
    private int _percent;
    private int _status;

    [DataMember]
    public int Percent
    {
      get { return _percent; }
      set { _percent = value; }
    }

    [DataMember]
    public int Status
    {
      get { return _status; }
      set { _status = value; }
    }
  }
}
