/*
 * Request contract for SetCapacityLedStatus, pairing an on/off request with a fill percentage that
 * is passed to native code unchanged.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public class CapacityLedStatus
  {
    private bool _ledOn;
    private int _percentFilled;

    [DataMember]
    public bool LedOn
    {
      get { return _ledOn; }
      set { _ledOn = value; }
    }

    [DataMember]
    public int PercentFilled
    {
      get { return _percentFilled; }
      set { _percentFilled = value; }
    }
  }
}
