/*
 * Declares a serializable settings model that adds nothing to ModelBase.
 */
using System;
using Ellemex.BackItUp.Models;

namespace Dalvetia.Dashboard
{
    [Serializable]
    public class ShareSettings : ModelBase
    {

    }
}
