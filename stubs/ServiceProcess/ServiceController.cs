// Stand-in for System.ServiceProcess.ServiceController, the Windows service manager's client, which
// Mono lacks. A service here runs under mono-service, started with -l:/tmp/<service name>.lock, its
// name's spaces written as underscores: the lock file, holding mono-service's process id, is there
// while mono-service runs it.
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    /// <summary>
    /// One service, as mono-service's lock file tells of it.
    /// </summary>
    public class ServiceController : IDisposable
    {
        private const string LockFolder = "/tmp";

        /// <summary>
        /// The service named serviceName.
        /// </summary>
        public ServiceController(string serviceName)
        {
            ServiceName = serviceName;
        }

        /// <summary>
        /// The service's name, as its lock file's name tells it.
        /// </summary>
        public string ServiceName { get; private set; }

        /// <summary>
        /// Running while the process named in the lock file lives, else Stopped.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                string pid = "";
                try
                {
                    pid = File.ReadAllText(Path.Combine(LockFolder, ServiceName.Replace(' ', '_') + ".lock")).Trim();
                }
                catch (IOException)
                {
                }

                return pid.Length > 0 && Directory.Exists("/proc/" + pid) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// Every service that mono-service holds a lock file for.
        /// </summary>
        public static ServiceController[] GetServices()
        {
            return Directory.GetFiles(LockFolder, "*.lock").Select(file => new ServiceController(Path.GetFileNameWithoutExtension(file).Replace('_', ' '))).ToArray();
        }

        /// <summary>
        /// Waits until the service has the status, or throws TimeoutException after timeout.
        /// </summary>
        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                {
                    throw new TimeoutException("The service did not reach the status " + desiredStatus);
                }

                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Holds nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The states of a service that the callers ask for.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    /// <summary>
    /// Thrown when a service does not reach a status in time.
    /// </summary>
    public class TimeoutException : SystemException
    {
        /// <summary>
        /// With the message given.
        /// </summary>
        public TimeoutException(string message) : base(message)
        {
        }
    }
}
