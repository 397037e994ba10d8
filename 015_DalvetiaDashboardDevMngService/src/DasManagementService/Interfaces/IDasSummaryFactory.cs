/*
 * Turns one cached device into its public summary form.
 */
namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    internal interface IDasSummaryFactory
    {
        IDasSummary CreateDasSummary(IDasDevice dasDevice);
    }
}
