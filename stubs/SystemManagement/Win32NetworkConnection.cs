// Stand-in for WMI's Win32_NetworkConnection provider: each network share that this machine has
// mounted (a cifs, smb3 or nfs entry of /proc/mounts) is a connection, its mount point the local name.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>
    /// Reads the Win32_NetworkConnection instances from the mounts of this machine.
    /// </summary>
    public static class Win32NetworkConnection
    {
        internal const string ClassName = "Win32_NetworkConnection";

        private static readonly string[] NetworkFileSystems = { "cifs", "smb3", "nfs", "nfs4" };

        /// <summary>
        /// The mounted shares, each with RemotePath (\\server\share), LocalName and ConnectionState.
        /// </summary>
        internal static List<ManagementBaseObject> GetInstances()
        {
            var connections = new List<ManagementBaseObject>();
            foreach (string line in File.ReadAllLines("/proc/mounts"))
            {
                string[] fields = line.Split(' ');
                if (fields.Length > 2 && NetworkFileSystems.Contains(fields[2]))
                {
                    connections.Add(new ManagementObject(new Dictionary<string, object>
                    {
                        { "RemotePath", fields[0].Replace('/', '\\') },
                        { "LocalName", fields[1] },
                        { "ConnectionState", "Connected" },
                    }));
                }
            }

            return connections;
        }
    }
}
