/*
 * A public view of one device that raises property change notifications, so listeners can follow
 * updates. It mirrors most IDasDevice properties but names the serial number SerialNumber rather
 * than SerialNo, and adds Firmwarevesion. It leaves out Mini, Sat, Revision and both RAID flags.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    using System.ComponentModel;

    public interface IDasSummary : INotifyPropertyChanged
    {
        string DeviceID { get; set; }

        string Model { get; set; }

        string Description { get; set; }

        int Index { get; set; }

        string Name { get; set; }

        string Caption { get; set; }

        string SerialNumber { get; set; }

        long Size { get; set; }

        int Partitions { get; set; }

        string PNPDeviceID { get; set; }

        string InterfaceType { get; set; }

        string MediaType { get; set; }

        #region Hardware Info

        int PID { get; set; }

        int VID { get; set; }

        bool CapacityLedSupported { get; set; }

        string DriveLetter { get; set; }

        bool LedSupported { get; set; }

        bool PowerSupported { get; set; }

        bool SmartSupported { get; set; }

        string ProductID { get; set; }

        string CPID { get; set; }

        string Firmwarevesion { get; set; }

        bool VSPID { get; set; }

        bool IsDalvetiaDevice { get; set; }

        #endregion
    }
}
