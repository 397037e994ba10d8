/*
 * Unknown (-1) reports a failed read and is refused by SetLedStatus.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public enum LedStatus
  {
    [EnumMember]
    Unknown = -1,

    [EnumMember]
    On = 1,

    [EnumMember]
    Off = 0
  }
}
