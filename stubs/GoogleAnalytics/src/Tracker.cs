// Stand-in for the Google Analytics tracker, with only the members that AnalyticsHelper calls.
// It sends nothing: each page view and event is written to the trace log.
using System.Diagnostics;

namespace GoogleAnalytics
{
    /// <summary>
    /// Records the page views and events of one application for one tracking id.
    /// </summary>
    public class Tracker
    {
        private readonly string trackingId;

        /// <summary>
        /// A tracker for trackingId, reporting the application's domain, version and language.
        /// </summary>
        public Tracker(string trackingId, string domain, string appVersion, string language, bool debug)
        {
            this.trackingId = trackingId;
            Domain = domain;
            AppVersion = appVersion;
            Language = language;
            Debug = debug;
        }

        /// <summary>The client's id, the same for each hit of this installation.</summary>
        public string CId { get; set; }

        /// <summary>The application's domain.</summary>
        public string Domain { get; private set; }

        /// <summary>The application's version.</summary>
        public string AppVersion { get; private set; }

        /// <summary>The user interface's language.</summary>
        public string Language { get; private set; }

        /// <summary>Whether hits are only checked, not counted.</summary>
        public bool Debug { get; private set; }

        /// <summary>
        /// Records that the page title was shown.
        /// </summary>
        public void TrackPageView(string title)
        {
            Trace.WriteLine(string.Format("Analytics {0} ({1}): page view {2}", trackingId, CId, title));
        }

        /// <summary>
        /// Records the event action of category, with its label and value.
        /// </summary>
        public void TrackEvent(string category, string action, string label, string value)
        {
            Trace.WriteLine(string.Format("Analytics {0} ({1}): event {2}/{3}/{4}/{5}", trackingId, CId, category, action, label, value));
        }
    }
}
