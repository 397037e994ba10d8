/*
 * Declares P/Invoke entry points into the wrapper DLL that DEVIFService calls, each returning an
 * int status that callers treat as success only when it is 0. Entries without a deviceId act on
 * the device chosen through SetSelectedDevice, while those taking one name the device directly.
 * CharSet.Auto marshals strings as UTF-16 on current Windows, and ref parameters pass the managed
 * variable's address so results can be read back after the call. bool parameters use default
 * P/Invoke marshalling as 4-byte Win32 BOOL values.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalvetia.Dashboard.DEVIFService
{
  public static class DEVIFWin32
  {
    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int SetSelectedDevice(string deviceId);

    /// <summary>
    /// The IntPtr must point to unmanaged memory at least Marshal.SizeOf(DeviceAttributes) bytes
    /// long and laid out as that struct; bisValid is a single byte that the caller checks for the
    /// value 1.
    /// </summary>
    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int GetDeviceAttributes(string deviceId, ref byte bisValid, IntPtr deviceAttributes);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int GetDevicePowerSettings(string deviceId, ref int seconds, bool getDefaultValue);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int GetSelectedDevicePowerSettings(ref int seconds, bool getDefaultValue);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int SetSelectedDevicePowerSettings(int seconds);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int SendSelectedDeviceDiagnostic(bool isSAT, bool isMini, bool isRaid0Supported, bool isRaid01Supported);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int PullSelectedDeviceDiagnosticStatus(ref int percent, ref int status, bool isSAT, bool isRaid0Supported, bool isRaid01Supported);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int GetSelectedDeviceLedStatus(ref bool ledOn);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int SetSelectedDeviceLedStatus(bool ledOn);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int GetSelectedDeviceCapacityLedStatus(ref bool ledOn);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int SetSelectedDeviceCapacityLedStatus(bool ledOn, int percentFilled);

    [DllImport("Dalvetia.Dashboard.DEVIFLibWrapper.dll", CharSet = CharSet.Auto)]
    public static extern int RefreshSelectedDeviceCapacityLedStatus(string deviceId, int percentFilled);
  }
}
