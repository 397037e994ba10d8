namespace Dalvetia.Dashboard.Controls.DalvetiaWindow
{
    /// <summary>
    /// The stage that the update dialog shows: the terms before the update, the download and
    /// installation, and the end.
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>The terms of the update, to accept before it is installed.</summary>
        UpdateBegin,

        /// <summary>The update being downloaded and installed.</summary>
        Updating,

        /// <summary>The update installed.</summary>
        UpdateComplete
    }
}
