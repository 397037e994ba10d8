/*
 * An empty implementation of IDasTester; the class declares no members of its own.
 */
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;


namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    internal class DasTester : IDasTester
    {
    }
}
