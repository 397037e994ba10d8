namespace Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces
{
    /// <summary>
    /// Handed to each DasDevice; no caller asks it anything yet.
    /// </summary>
    internal interface IDasTester
    {
    }
}
