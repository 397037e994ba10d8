namespace Dalvetia.Dashboard.Utils.ServiceControllerNamespace
{
    /// <summary>
    /// Asks the service manager about one Windows service, named when the controller is resolved.
    /// </summary>
    public interface IServiceController
    {
        /// <summary>
        /// Tells whether the service is installed.
        /// </summary>
        bool GetServiceInstalledStatus();

        /// <summary>
        /// Waits up to timeout seconds for the service to run; false when it does not.
        /// </summary>
        bool WaitUntilServiceStart(int timeout);
    }
}
