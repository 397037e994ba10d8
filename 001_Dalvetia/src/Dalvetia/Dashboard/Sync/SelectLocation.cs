using Ellemex.BackItUp.Commands;
using Ellemex.BackItUp.Effect;
using Ellemex.BackItUp.Models;
using Dalvetia.AAE.Foundation.Log;
using Dalvetia.Dashboard.Common;
using Dalvetia.Dashboard.Data.Entities;
using Dalvetia.Dashboard.Data.Repositories;
using Dalvetia.Dashboard.Data.ViewAdapters;
using Dalvetia.Dashboard.DialogFramework;
using Dalvetia.Dashboard.Localization;
using Dalvetia.Dashboard.PolicyManager;
using Dalvetia.Dashboard.PolicyManager.LocalPolicy;

namespace Dalvetia.Dashboard.Sync
{
    /// <summary>
    /// Model with no state or behaviour of its own; only the parameterless constructor is defined.
    /// </summary>
    public class SelectLocation : ModelBase
    {
        public SelectLocation()
        {

        }


    }
}
