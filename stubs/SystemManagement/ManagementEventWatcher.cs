// Stand-in for WMI's event watcher of System.Management, which Mono lacks: it polls the instances of
// the watched class and tells of those that came (__InstanceCreationEvent) or went
// (__InstanceDeletionEvent), as WMI does for a query with WITHIN.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.Management
{
    /// <summary>
    /// A WQL event query, such as
    /// SELECT * FROM __InstanceCreationEvent WITHIN 5 WHERE TargetInstance ISA "Win32_DiskDrive".
    /// </summary>
    public class WqlEventQuery
    {
        /// <summary>
        /// The query of the text.
        /// </summary>
        public WqlEventQuery(string queryString)
        {
            QueryString = queryString;
        }

        /// <summary>
        /// The query's text.
        /// </summary>
        public string QueryString { get; private set; }
    }

    /// <summary>
    /// The event that a watcher received.
    /// </summary>
    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        /// <summary>
        /// The event object; its TargetInstance is the instance that came or went.
        /// </summary>
        public ManagementBaseObject NewEvent { get; private set; }
    }

    /// <summary>
    /// Handles an event that a watcher received.
    /// </summary>
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Watches the instances of a class and raises EventArrived for each creation or deletion that
    /// its query asks for, checking every WITHIN seconds.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        private readonly bool _creation;
        private readonly string _className;
        private readonly TimeSpan _interval;
        private readonly object _locker = new object();
        private Timer _timer;
        private Dictionary<string, ManagementBaseObject> _instances;

        /// <summary>
        /// The watcher of the query in the scope.
        /// </summary>
        public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
        {
            string text = query.QueryString;
            string eventClass = Regex.Match(text, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            if (!eventClass.Equals("__InstanceCreationEvent", StringComparison.OrdinalIgnoreCase) && !eventClass.Equals("__InstanceDeletionEvent", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Unsupported event class " + eventClass);
            }

            _creation = eventClass.Equals("__InstanceCreationEvent", StringComparison.OrdinalIgnoreCase);
            _className = Regex.Match(text, @"\bISA\s+""(\w+)""", RegexOptions.IgnoreCase).Groups[1].Value;
            _interval = TimeSpan.FromSeconds(double.Parse(Regex.Match(text, @"\bWITHIN\s+([\d.]+)", RegexOptions.IgnoreCase).Groups[1].Value, Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Raised on a pool thread for each instance that came or went.
        /// </summary>
        public event EventArrivedEventHandler EventArrived;

        /// <summary>
        /// Takes the instances as they are now and starts checking for changes.
        /// </summary>
        public void Start()
        {
            lock (_locker)
            {
                _instances = Snapshot();
                _timer = new Timer(state => Poll(), null, _interval, _interval);
            }
        }

        /// <summary>
        /// Stops checking.
        /// </summary>
        public void Stop()
        {
            lock (_locker)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Stops checking.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        private Dictionary<string, ManagementBaseObject> Snapshot()
        {
            return Win32DiskDrive.GetInstances(_className).ToDictionary(instance => (string)instance["DeviceID"]);
        }

        private void Poll()
        {
            var changed = new List<ManagementBaseObject>();
            lock (_locker)
            {
                if (_timer == null)
                {
                    return;
                }

                Dictionary<string, ManagementBaseObject> now = Snapshot();
                Dictionary<string, ManagementBaseObject> before = _instances;
                changed.AddRange(_creation ? now.Where(pair => !before.ContainsKey(pair.Key)).Select(pair => pair.Value) : before.Where(pair => !now.ContainsKey(pair.Key)).Select(pair => pair.Value));
                _instances = now;
            }

            foreach (ManagementBaseObject instance in changed)
            {
                EventArrived?.Invoke(this, new EventArrivedEventArgs(new ManagementBaseObject(new Dictionary<string, object> { { "TargetInstance", instance } })));
            }
        }
    }
}
