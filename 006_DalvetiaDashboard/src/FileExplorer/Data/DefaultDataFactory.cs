/*
 * Builds the root list for a file explorer tree from the desktop shell's sub-items.
 * InitDefaultDataSource asks a new DataSourceShell for its children and picks the one whose
 * parsing name is the ::{20D04FE0-...} CLSID. SetShellItem copies that item into a single
 * DefaultExplorerData node, tolerating missing input. The node is marked as a computer node, is
 * expanded on load and has no check box. A failure to read the sub-items yields null instead of a
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Log = Utilities.Log;

namespace Dalvetia.Dashboard.FileExplorer.Data
{
	public class DefaultDataFactory : IFileExplorerDataSource, IDisposable
	{

		private bool isCancel = false;

		public List<FileExplorerData> InitDefaultDataSource(object source = null , bool isShowCheckBox = true)
		{
			LogHelper.Log("DeskTop shell ====>");
			isCancel = false;

			var deskTopShell = new DataSourceShell();

			List<DataSourceShell> items = null;

			try
			{
				items = deskTopShell.GetSubItems();
			}
			catch (Exception ex)
			{

				LogHelper.Log(ex);
				// Shell enumeration errors are logged and reported as null, so callers must handle
				// a null result as well as a list.
				return null;
			}

			if (CommonProvider.IsNull(items))
				return null;

			var computerShell = items
				.FirstOrDefault(o => o.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}");


			var userFolder = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Personal));

			var documentsShell = items
				.FirstOrDefault(o => o.ParsingName == userFolder);

			if (documentsShell == null)
			{
				userFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				documentsShell = items
					.FirstOrDefault(o => o.ParsingName == userFolder);
			}

			var desktop = new DefaultExplorerData();

			// If no item matched, computerShell is null and SetShellItem returns at once, so the
			// returned node carries only the flags set below.
			SetShellItem(desktop, computerShell);

			desktop.IsComputerNodes = true;
			desktop.IsShowCheckBox = false;


			desktop.IsExpandWhenInit = true;
			LogHelper.Log("DeskTop shell <====");

			return new List<FileExplorerData>()
				   {
						(FileExplorerData)desktop	
				   };
		}

		private void SetShellItem(DefaultExplorerData explorerData, DataSourceShell shell)
		{
			try
			{
				if (explorerData == null || shell == null)
				{
					return;
				}
				if (!string.IsNullOrEmpty(shell.Path))
				{
					explorerData.FullPath = shell.Path;
				}
				// Checked after Path, so a non-empty ParsingName wins when both are set; e.g. Path
				// empty and ParsingName "::{...}" gives FullPath "::{...}".
				if (!string.IsNullOrEmpty(shell.ParsingName))
				{
					explorerData.FullPath = shell.ParsingName;
				}

				// Guarantees a non-null FullPath when the shell has neither a path nor a parsing
				// name.
				if (explorerData.FullPath == null)
				{
					explorerData.FullPath = string.Empty;
				}

				explorerData.DisplayName = shell.DisplayName;
				explorerData.ShellObject = shell;
				explorerData.Icon = shell.Icon;
				explorerData.IsFolder = true;
			}
			catch (Exception ex)
			{
				// Errors while copying are logged and swallowed, so the node may be left only
				// partly filled.
				Log.Loger.WriteLine(ex.ToString());
			}
		}

		public void CancelInit()
		{
			isCancel = true;
		}

		public void Dispose()
		{
		}
	}
}
