using System;
using System.Collections.Generic;

namespace Dalvetia.Dashboard.FileExplorer.Interface
{
    /// <summary>
    /// A data source of the explorer: it builds the root entries of the tree.
    /// </summary>
    public interface IFileExplorerDataSource : IDisposable
    {
        /// <summary>
        /// The root entries built from source (the source's own object, or null for the
        /// computer); null when there is nothing to show.
        /// </summary>
        List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true);

        /// <summary>Asks a build that runs to stop.</summary>
        void CancelInit();
    }
}
