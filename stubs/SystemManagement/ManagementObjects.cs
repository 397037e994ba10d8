// Stand-in for WMI's System.Management, which Mono lacks: WMI objects and the searcher, answering
// queries of Win32_DiskDrive from this machine's block devices and of Win32_NetworkConnection from
// its network mounts.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// A WMI object: its properties by name.
    /// </summary>
    public class ManagementBaseObject : IDisposable
    {
        private readonly IDictionary<string, object> _properties;

        internal ManagementBaseObject(IDictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// The property's value; null when the object has none of that name.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                return _properties.TryGetValue(propertyName, out value) ? value : null;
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
    /// A WMI class instance.
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> properties) : base(properties)
        {
        }

        /// <summary>
        /// The objects of the given class that this one is associated with: a disk's partitions
        /// (Win32_DiskPartition), a partition's volumes (Win32_LogicalDisk).
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return new ManagementObjectCollection(Win32DiskDrive.GetRelated(this, relatedClass));
        }
    }

    /// <summary>
    /// A WMI class of the local machine.
    /// </summary>
    public class ManagementClass : IDisposable
    {
        private readonly string _className;

        /// <summary>
        /// The class of the given name, such as Win32_DiskDrive.
        /// </summary>
        public ManagementClass(string className)
        {
            _className = className;
        }

        /// <summary>
        /// The class's instances, each with all its properties.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Win32DiskDrive.GetInstances(_className));
        }

        /// <summary>
        /// Holds nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The objects that a query returned.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            _objects = objects;
        }

        /// <summary>
        /// Enumerates the objects.
        /// </summary>
        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Holds nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The WMI namespace that queries run in; only the local machine's is served.
    /// </summary>
    public class ManagementScope
    {
        /// <summary>
        /// The scope of the namespace path, such as root\CIMV2.
        /// </summary>
        public ManagementScope(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The namespace path.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Connects to the namespace; the local machine's is always there.
        /// </summary>
        public void Connect()
        {
        }
    }

    /// <summary>
    /// A WQL query.
    /// </summary>
    public class ObjectQuery
    {
        /// <summary>
        /// The query of queryString, such as "select LocalName from Win32_NetworkConnection".
        /// </summary>
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        /// <summary>
        /// The query's text.
        /// </summary>
        public string QueryString { get; private set; }
    }

    /// <summary>
    /// Runs a WQL SELECT over a class of the local machine.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _className;

        /// <summary>
        /// The searcher of a query such as "SELECT DeviceID, Size from Win32_DiskDrive".
        /// </summary>
        public ManagementObjectSearcher(string queryString)
        {
            _className = Regex.Match(queryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        /// <summary>
        /// The searcher of query in scope (the local machine's namespace).
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(query.QueryString)
        {
        }

        /// <summary>
        /// The instances of the queried class, each with all its properties.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            if (string.Equals(_className, Win32NetworkConnection.ClassName, StringComparison.OrdinalIgnoreCase))
            {
                return new ManagementObjectCollection(Win32NetworkConnection.GetInstances());
            }

            return new ManagementObjectCollection(Win32DiskDrive.GetInstances(_className));
        }

        /// <summary>
        /// Holds nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
