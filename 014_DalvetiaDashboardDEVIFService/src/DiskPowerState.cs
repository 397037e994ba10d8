/*
 * Members are idle timeouts in seconds, cast directly to and from the native int, with Never at -1
 * and Unknown at -2 as sentinels; DEVIFService maps unlisted seconds to Unknown or ThreeMinutes.
 */
using System.Runtime.Serialization;

namespace Dalvetia.Dashboard.DEVIFService
{
  [DataContract]
  public enum DiskPowerState
  {
    [EnumMember]
    Unknown = -2,

    [EnumMember]
    Never = -1,

    [EnumMember]
    ThreeMinutes = 180,

    [EnumMember]
    FourMinutes = 240,

    [EnumMember]
    FiveMinutes = 300,

    [EnumMember]
    TenMinutes = 600,

    [EnumMember]
    FifteenMinutes = 900,

    [EnumMember]
    ThirtyMinutes = 1800,

    [EnumMember]
    OneHour = 3600,

    [EnumMember]
    TwoHours = 7200,

    [EnumMember]
    ThreeHours = 10800,

    [EnumMember]
    FourHours = 14400,

    [EnumMember]
    FiveHours = 18000
  }
}
