/*
 * Exposes a session-based WCF service that turns each contract call into one call on the native
 * wrapper library and maps its integer result to a typed reply. A native return of 0 counts as
 * success; any other return, or an exception, becomes false, null or an Unknown enum value, and
 * caught exceptions are logged. Most operations take no device argument and act on what
 * SetSelected last chose, so a client calls SetSelected first; GetPowerState, GetDeviceInfo and
 * RefreshDeviceCapacityLedStatus name the device directly. This class stores no selection itself,
 * so that choice lives behind the native calls rather than in the per-session instance.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Dalvetia.Dashboard.Utils.Logger;

namespace Dalvetia.Dashboard.DEVIFService
{
  /// <summary>
  /// PerSession, together with the contract's required session, gives each client channel its own
  /// instance, so the constructor and its log line run once per connection.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
  public class DEVIFService : IDEVIFService
  {
    private readonly ILogger<DEVIFService> _logger;

    public DEVIFService()
    {
      _logger = new Logger<DEVIFService>();
      _logger.Info(() => "DEVIFService Constructor");
    }

    /// <summary>
    /// Lets the catch below receive corrupted-state exceptions such as access violations raised
    /// inside the native call, which the runtime otherwise does not hand to managed catch blocks;
    /// the attribute plays the same role on each operation below.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    public bool SetLedStatus(LedStatus ledStatus)
    {
      try
      {
        // Unknown is not a settable state, so it is refused before reaching native code; the
        // remaining values map to true for On and false for Off.
        if (ledStatus == LedStatus.Unknown)
        {
          return false;
        }

        int status = DEVIFWin32.SetSelectedDeviceLedStatus(ledStatus == LedStatus.On ? true : false);

        if (status != 0)
        {
          return false;
        }

        return true;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "SetLedStatus - ", ex);
        return false;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public LedStatus GetLedStatus()
    {
      try
      {
        // Read only after the native call returns 0, so this starting value never reaches the
        // caller.
        bool status = false;

        if (DEVIFWin32.GetSelectedDeviceLedStatus(ref status) != 0)
        {
          return LedStatus.Unknown;
        }

        return status ? LedStatus.On : LedStatus.Off;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "GetLedStatus - ", ex);
        return LedStatus.Unknown;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public DiskPowerState GetPowerState(string deviceId, bool getDefaultValue)
    {
      try
      {
        // Pre-set to -2, the value of DiskPowerState.Unknown, so a success that leaves the value
        // untouched still maps to Unknown.
        int seconds = -2;

        if (DEVIFWin32.GetDevicePowerSettings(deviceId, ref seconds, getDefaultValue) != 0)
        {
          return DiskPowerState.Unknown;

        }
        else if (Enum.IsDefined(typeof(DiskPowerState), seconds))
        {
          // Reached only for exact member values: 600 becomes TenMinutes, while 700 is undefined
          // and falls through to Unknown below.
          return (DiskPowerState)seconds;
        }

        return DiskPowerState.Unknown;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "GetPowerState - ", ex);
        return DiskPowerState.Unknown;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public DiskPowerState GetSelectedDevicePowerSettings(bool getDefaultValue)
    {
      try
      {
        int seconds = -2;

        // Success needs both a zero native return and a seconds value matching an enum member.
        if (DEVIFWin32.GetSelectedDevicePowerSettings(ref seconds, getDefaultValue) == 0
          && Enum.IsDefined(typeof(DiskPowerState), seconds))
        {
          return (DiskPowerState)seconds;
        }

        // Runs when either check above failed, and reads seconds whatever the native return was:
        // values from 1 to 179, for example 60, map to ThreeMinutes, the shortest timed member; 0,
        // negatives and other unmatched values such as 700 give Unknown.
        if (seconds > 0 && seconds < 180)
        {
          return DiskPowerState.ThreeMinutes;
        }

        return DiskPowerState.Unknown;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "GetSelectedDevicePowerSettings - ", ex);
        return DiskPowerState.Unknown;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public bool SetPowerState(DiskPowerState diskPowerState)
    {
      try
      {
        // Sends the enum's underlying number as seconds, so Never goes out as -1 and Unknown as
        // -2; no value is rejected here.
        return DEVIFWin32.SetSelectedDevicePowerSettings((int)diskPowerState) == 0;
      }
      catch (Exception ex)
      {
        _logger.Error((() => "SetPowerState - "), ex);
        return false;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public DeviceInfo GetDeviceInfo(string deviceId)
    {
      _logger.Info(() => "GetDeviceInfo...");

      // A default struct is marshalled into an unmanaged buffer sized by Marshal.SizeOf, and that
      // buffer's pointer is what the native call receives.
      DeviceAttributes deviceAttributes = new DeviceAttributes();
      // Allocated before try so the finally below frees it on every path once the try is entered,
      // including the early null return.
      IntPtr retPtr = Marshal.AllocHGlobal(Marshal.SizeOf(deviceAttributes));

      try
      {
        byte boolVal = 0;

        // fDeleteOld is false because the buffer is freshly allocated and holds no earlier
        // structure whose strings would need releasing.
        Marshal.StructureToPtr(deviceAttributes, retPtr, false);

        // Besides a zero return, the native validity byte must be exactly 1; anything else yields
        // null, and the buffer is still freed in finally.
        if (DEVIFWin32.GetDeviceAttributes(deviceId, ref boolVal, retPtr) != 0 || boolVal != 1)
        {
          return null;
        }

        // Copies the buffer back into a managed struct, turning each fixed character array into a
        // string.
        deviceAttributes = (DeviceAttributes)Marshal.PtrToStructure(retPtr, typeof(DeviceAttributes));

        // Each byte flag becomes true only when it equals 1, so a value of 2 reads as false; PID
        // and VID widen from UInt16 to int.
        DeviceInfo deviceInfo = new DeviceInfo()
        {
          CapacityLedSupported = deviceAttributes.capacityLedSupported == 1,
          DriveLetter = deviceAttributes.driveLetter,
          LedSupported = deviceAttributes.ledSupported == 1,
          Mini = deviceAttributes.mini == 1,
          PID = deviceAttributes.PID,
          PowerSupported = deviceAttributes.powerSupported == 1,
          ProductID = deviceAttributes.productID,
          Raid01Supported = deviceAttributes.raid01Supported == 1,
          Raid0Supported = deviceAttributes.raid0Supported == 1,
          Revision = deviceAttributes.revision,
          Sat = deviceAttributes.SAT == 1,
          SerialNo = deviceAttributes.serialNo,
          SmartSupported = deviceAttributes.SMARTSupported == 1,
          VID = deviceAttributes.VID,
          VSPID = deviceAttributes.VSPID == 1,
          CPId = deviceAttributes.cPID
        };

        return deviceInfo;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "GetDeviceInfo - ", ex);
        return null;
      }
      finally
      {
        Marshal.FreeHGlobal(retPtr);
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public bool SendDiagnostic(DeviceDiagnostic deviceDiagnostic)
    {
      try
      {
        // Forwards the four flags positionally; only a zero native return counts as success.
        return DEVIFWin32.SendSelectedDeviceDiagnostic(deviceDiagnostic.IsSAT, deviceDiagnostic.IsMini, deviceDiagnostic.IsRaid0Supported, deviceDiagnostic.IsRaid01Supported) == 0;
      }
      catch (Exception ex)
      {
        _logger.Error((() => "SendDiagnostic - "), ex);
        return false;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public DeviceDiagnosticStatus PullDiagnosticStatus(DeviceDiagnostic deviceDiagnostic)
    {
      // Created before try so the success path can return it after the block; every failure path
      // returns null instead.
      DeviceDiagnosticStatus diagnosticStatus = new DeviceDiagnosticStatus();

      try
      {
        int percent = 0;
        int status = 0;

        // Takes the same flags as SendDiagnostic except IsMini.
        if (DEVIFWin32.PullSelectedDeviceDiagnosticStatus(ref percent, ref status, deviceDiagnostic.IsSAT, deviceDiagnostic.IsRaid0Supported, deviceDiagnostic.IsRaid01Supported) != 0)
        {
          return null;
        }

        // Percent and Status are copied as the native side wrote them, without range checks.
        diagnosticStatus.Percent = percent;
        diagnosticStatus.Status = status;
      }
      catch (Exception ex)
      {
        _logger.Error((() => "PullDiagnosticStatus - "), ex);
        return null;
      }

      return diagnosticStatus;
    }

    [HandleProcessCorruptedStateExceptions]
    public bool SetSelected(string deviceId)
    {
      try
      {
        // The selection made here is what the parameterless operations then act on; a nonzero
        // return gives false.
        return DEVIFWin32.SetSelectedDevice(deviceId) == 0;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "SetSelected - ", ex);
        return false;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public LedStatus GetCapacityLedStatus()
    {
      try
      {
        // As in GetLedStatus, only read after a zero native return.
        bool status = false;

        if (DEVIFWin32.GetSelectedDeviceCapacityLedStatus(ref status) != 0)
        {
          return LedStatus.Unknown;
        }

        return status ? LedStatus.On : LedStatus.Off;
      }
      catch (Exception ex)
      {
        _logger.Error(() => "GetCapacityLedStatus - ", ex);
        return LedStatus.Unknown;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public bool SetCapacityLedStatus(CapacityLedStatus capacityLedStatus)
    {
      try
      {
        // PercentFilled is not range-checked here and goes to native code as given.
        return DEVIFWin32.SetSelectedDeviceCapacityLedStatus(capacityLedStatus.LedOn, capacityLedStatus.PercentFilled) == 0;
      }
      catch (Exception ex)
      {
        _logger.Error((() => "SetCapacityLedStatus - "), ex);
        return false;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    public bool RefreshDeviceCapacityLedStatus(string deviceId, int percentFilled)
    {
      try
      {
        // Names the device through its id rather than through the SetSelected choice.
        int ret = DEVIFWin32.RefreshSelectedDeviceCapacityLedStatus(deviceId, percentFilled);
        if (ret != 0)
        {
          return false;
        }

        return true;
      }
      catch (Exception ex)
      {
        _logger.Error((() => "RefreshDeviceCapacityLedStatus - "), ex);
        return false;
      }
    }
  }
}
