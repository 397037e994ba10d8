/*
 * The public entry point for device summaries, offering a synchronous getter, an asynchronous
 * variant paired with a completion event, and a settable collection property.
 */
namespace Dalvetia.Dashboard.DevMngService
{
    using System;
    using System.Collections.ObjectModel;
    using DasManagementService.Interfaces;
    using DevMngService;

    public interface IDeviceManagementService
    {
        ObservableCollection<IDasSummary> GetDasSummaryList(Boolean forceRefresh);

        void GetDasSummaryListAsync(Boolean forceRefresh);

        event EventHandler GetDasListCompleted;

        ObservableCollection<IDasSummary> DasSummaryList { get; set; }
    }
}
