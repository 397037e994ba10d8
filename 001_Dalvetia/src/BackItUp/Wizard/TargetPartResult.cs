using System.Windows;
using System.Windows.Controls;

namespace BackItUp.Wizard
{
    /// <summary>
    /// Outcomes of checking a chosen target partition; only eTargetPartitionValid marks a usable
    /// target.
    /// </summary>
    public enum TargetPartResult
    {
        eTargetPartitionFailed,//Connecting device failed
        eTargetPartitionValid,//Partition is there and passed the validation test
        eTargetPartitionActive, //The selected device is the only on has old backup
        eTargetPartitionOS, //OS partition
        eTargetPartitionBIU, //BackItUp System
        eTargetPartitionBIUCache, //BackItUp Cache
        eTargetPartitionActiveImage, //Selected is Active, Image version smaller than 2012
        eTargetPartitionActiveWithRunningOS, //Selected partition is Active, running OS partition is BIU and image version smaller than 2012
        /// <summary>
        /// The two eTargetHasOther values cover a partition that is not active, unlike the Active
        /// values above.
        /// </summary>
        eTargetHasOtherActive, //Selected partition is Not Active, and other partitions within device is active
        eTargetHasOtherActiveRunningOS, //Selected partition is not Active, and the running version is BIU Rxpress
    }
}
