namespace BackItUp.Common
{
    /// <summary>
    /// The detail levels (AnalyticsHelper.TrackEvent's customData) of the wizards' events, as the
    /// restore steps send them: a step that goes on, and a step that is cancelled.
    /// </summary>
    public static class AnalyticsAction
    {
        /// <summary>A step goes on (or a search starts).</summary>
        public const int Start = 2;

        /// <summary>A step is left without going on.</summary>
        public const int Cancel = 3;
    }
}
