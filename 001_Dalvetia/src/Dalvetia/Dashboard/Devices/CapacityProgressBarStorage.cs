using System.Windows.Controls;

namespace Dalvetia.Dashboard.Devices
{
    /// <summary>
    /// The bar of a device's used capacity, from 0 to 100 percent.
    /// </summary>
    public class CapacityProgressBarStorage : ProgressBar
    {
    }
}
