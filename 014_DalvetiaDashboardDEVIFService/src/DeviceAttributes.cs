/*
 * Mirrors an unmanaged attribute record field by field in sequential layout, so the order and
 * sizes here must match what GetDeviceAttributes writes into the buffer. Each string is an inline
 * character array one longer than its maximum length, leaving room for a terminator, and with
 * CharSet.Auto each character takes two bytes on current Windows. Flags are single bytes that
 * DEVIFService reads as set only when equal to 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalvetia.Dashboard.DEVIFService
{
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  public struct DeviceAttributes
  {
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ArrayConstants.MAX_PRODUCT_LENGTH + 1)]
    public string productID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ArrayConstants.MAX_PRODUCT_LENGTH + 1)]
    public string cPID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ArrayConstants.MAX_SERIAL_LENGTH + 1)]
    public string serialNo;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ArrayConstants.MAX_REVISION_LENGTH + 1)]
    public string revision;

    public UInt16 PID;
    public UInt16 VID;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ArrayConstants.MAX_DRIVE_LETTER_LENGTH + 1)]
    public string driveLetter;

    public byte powerSupported;
    public byte ledSupported;
    public byte capacityLedSupported;
    public byte SMARTSupported;

    public byte SAT;
    public byte mini;
    public byte raid0Supported;
    public byte raid01Supported;
    public byte VSPID;
  }
}
