using System;
using System.Collections.Generic;
using Ellemex.BackItUp.Models;

namespace Ellemex.BackItUp.ViewModels
{
    /// <summary>
    /// Orders jobs by BackupDateTime ascending.
    /// </summary>
    public class UIJobDataComparer : IComparer<UIJobData>
    {
        public int Compare(UIJobData x, UIJobData y)
        {
            // Two nulls are equal, and a null x sorts before y.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    // A non-null x sorts after a null y, so a null compares lower from both sides.
                    return 1;
                }
                else
                {
                    return x.BackupDateTime.CompareTo(y.BackupDateTime);
                }
            }
        }
    }
}
