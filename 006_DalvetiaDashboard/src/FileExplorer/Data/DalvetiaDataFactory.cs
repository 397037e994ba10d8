using System.Collections.Generic;
using Dalvetia.Dashboard.FileExplorer.Interface;

namespace Dalvetia.Dashboard.FileExplorer.Data
{
    /// <summary>
    /// The data source of the dashboard's pages: the computer, as DefaultDataFactory builds it,
    /// with a check box on the computer when isShowCheckBox (choosing files) and none when not
    /// (choosing a folder).
    /// </summary>
    public class DalvetiaDataFactory : DefaultDataFactory, IFileExplorerDataSource
    {
        /// <summary>
        /// The computer's root entry; null when the desktop can't be listed.
        /// </summary>
        public new List<FileExplorerData> InitDefaultDataSource(object source = null, bool isShowCheckBox = true)
        {
            List<FileExplorerData> roots = base.InitDefaultDataSource(source, isShowCheckBox);
            if (roots != null)
            {
                foreach (FileExplorerData root in roots)
                {
                    root.IsShowCheckBox = isShowCheckBox;
                }
            }
            return roots;
        }
    }
}
