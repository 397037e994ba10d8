/*
 * Empty model type on ModelBase that adds no state or behavior.
 */
using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Models;
using Dalvetia.Dashboard.Common;

namespace Dalvetia.Dashboard.Sync
{
    public class SelectLocation : ModelBase
    {
        public SelectLocation()
        {

        }


    }
}
