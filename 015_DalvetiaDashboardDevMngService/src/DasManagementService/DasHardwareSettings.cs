/*
 * An empty implementation of IDasHardwareSettings that declares no members of its own.
 */
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    internal class DasHardwareSettings : IDasHardwareSettings
    {
    }
}
