/*
 * Represents one explorer tree node and produces its children either from the file system or from
 * its DataSourceShell. An existing directory whose path does not end with the user name is listed
 * through System.IO, filtered by CommonProvider.CheckFileAttributes. Any other path is listed
 * through ShellObject, and the ::{20D04FE0-...} item's children are kept only when they match
 * logical drives. The paged EnumerateDirectories fills the static cacheDataForPartitions, which
 * EnumerateFileSystemEntries returns for that same item, so every instance shares it. LoadIcon
 * fills static per-extension caches, and Dispose releases the shell object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using Dalvetia.Dashboard.FileExplorer.Interface;
using Dalvetia.Dashboard.FileExplorer.Shell;
using Log = Utilities.Log;

namespace Dalvetia.Dashboard.FileExplorer.Data {
	/// <summary>
	///     默认的目录树数据类。
	/// </summary>
	public class DefaultExplorerData : FileExplorerData {
		/// <summary>
		///     缓存每个分区的信息
		/// </summary>
		public static List<DefaultExplorerData> cacheDataForPartitions = new List<DefaultExplorerData>();

		/// <summary>
		/// Keyed by the Extension property and written only in LoadIcon, which keeps the first
		/// value seen per extension; being static, they are shared by all nodes without locking.
		/// </summary>
		private static Dictionary<string, Icon> cacheIcons = new Dictionary<string, Icon>();
		private static Dictionary<string, string> cacheTypeNames = new Dictionary<string, string>();
		private List<FileExplorerData> _childNodes;

		#region properties

		public override List<FileExplorerData> ChildNodes {
			get { return _childNodes; }
			set {
				if (_childNodes != value)
					_childNodes = value;
			}
		}

		#endregion

		/// <summary>
		/// Cache key for LoadIcon: empty for folders, else the dotted extension or the literal
		/// NoExtension; e.g. C:\a\b.txt gives .txt and C:\a\readme gives NoExtension, so
		/// extensionless files still get a non-empty key.
		/// </summary>
		private string Extension {
			get {
				if (IsFolder)
					return string.Empty;
				string extension = Path.GetExtension(FullPath);
				if (string.IsNullOrEmpty(extension)) {
					return "NoExtension";
				}
				return extension;
			}
		}

		#region private methods

		/// <summary>
		///     从一个指定的文件夹路径构造一个DefaultExplorerData
		/// </summary>
		private DefaultExplorerData GetDataFromPath(string path) {
			// Returns null for anything that is not an existing directory, including plain files;
			// callers filter these nulls out.
			if (!Directory.Exists(path)) {
				return null;
			}
			// IsComputerNodes is copied from this node so the flag passes down the tree; Size -1
			// marks a folder.
			var info = new DefaultExplorerData { FullPath = path, DisplayName = Path.GetFileName(path), IsComputerNodes = IsComputerNodes };
			info.Size = -1;
			info.LastModifyTime = new DirectoryInfo(path).LastWriteTime;
			info.IsFolder = true;
			return info;
		}

		/// <summary>
		///     从路径得到文件或文件夹信息
		/// </summary>
		private FileExplorerData GetFileSystemEntryDataFromPath(string filePath) {
			// If the path is neither an existing file nor a directory, the node comes back with
			// only FullPath and DisplayName set.
			FileExplorerData info = new DefaultExplorerData { FullPath = filePath };
			info.DisplayName = Path.GetFileName(filePath);
			if (File.Exists(filePath)) {
				info.IsFolder = false;
				var fileInfo = new FileInfo(filePath);
				info.Size = fileInfo.Length;
				info.LastModifyTime = fileInfo.LastWriteTime;
			}
			if (Directory.Exists(filePath)) {
				info.IsFolder = true;
				var dirInfo = new DirectoryInfo(filePath);
				info.Size = -1;
				info.LastModifyTime = dirInfo.LastWriteTime;
				info.IsFolder = true;
			}
			return info;
		}


		private FileExplorerData GetDataFromShell(DataSourceShell shell) {
			FileExplorerData info = new DefaultExplorerData();
			// Prefers Path over ParsingName, the opposite of GetDataFromShellForTree, so one shell
			// item can get a different FullPath in a list than in the tree.
			if (!string.IsNullOrEmpty(shell.Path))
				info.FullPath = shell.Path;
			else {
				info.FullPath = shell.ParsingName;
			}
			info.ShellObject = shell;
			info.Icon = shell.Icon;
			info.Size = -1;
			info.IsFolder = true;
			info.DisplayName = shell.DisplayName;
			info.FileType = shell.TypeName;
			return info;
		}

		private DefaultExplorerData GetDataFromShellForTree(DataSourceShell shellItem) {
			var rt = new DefaultExplorerData {
				FullPath = string.IsNullOrEmpty(shellItem.ParsingName) ? shellItem.Path : shellItem.ParsingName,
				DisplayName = shellItem.DisplayName,
				Icon = shellItem.Icon,
				Size = -1,
				ShellObject = shellItem,
				IsFolder = true,
				IsComputerNodes = IsComputerNodes,
				FileType = shellItem.TypeName
			};

			// Tests this parent node's FullPath, not the child's, so every child listed under the
			// node with that parsing name has its check box hidden.
			if (FullPath == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") {
				rt.IsShowCheckBox = false;
			}

			return rt;
		}

		private IEnumerable<string> GetDataCollectionFromDirectory() {
			try {
				// The enumeration is lazy, so this catch only covers errors raised by the call
				// itself; errors met while iterating reach the caller, where Count and ToList run
				// inside their own try.
				return Directory.EnumerateDirectories(FullPath).Where(o => CommonProvider.CheckFileAttributes(o));
			}
			catch {
				return null;
			}
		}

		#endregion

		#region override methods

		public override List<FileExplorerData> EnumerateDirectories(int pageSize, int pageIndex, out bool isEndPage) {
			// Stays true unless a branch below sets it, so the non-paged shell listings always
			// report a single, final page.
			isEndPage = true;

			//为空
			if (CommonProvider.IsNullOrEmpty(FullPath)) {
				return null;
			}

			// A path ending with the user name, e.g. C:\Users\name, is sent through the shell
			// branch instead of System.IO.
			if (Directory.Exists(FullPath) && !FullPath.EndsWith(Environment.UserName)) {
				var files = GetDataCollectionFromDirectory();
				if (CommonProvider.IsNotNull(files)) {
					var datasForList = files.Select(o => GetDataFromPath(o)).Where(o => o != null);
					if (CommonProvider.IsNotNull(datasForList)) {
						// Example: pageSize 50 and pageIndex 2 skip 100 directories and take up to
						// 50; getting 30 sets isEndPage, while exactly 50 leaves it false and the
						// next call returns an empty page with isEndPage true.
						var dataForPage = datasForList.Skip(pageSize * pageIndex).Take(pageSize);
						if (CommonProvider.IsNotNull(dataForPage)) {
							try {
								isEndPage = dataForPage.Count() < pageSize;
								return dataForPage.Select(o => (FileExplorerData)o).ToList();
							}
							catch {
								return null;
							}
						}
						return null;
					}
					return null;
				}
				return null;
			}
			DataSourceShell shell = ShellObject as DataSourceShell;
			if (shell == null) {
				return null;
			}
			List<DataSourceShell> files2 = null;
			try {
				// Only this parsing name is paged by the shell, and isEndPage then comes from
				// GetFolderByPage.
				if (shell.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") {
					files2 = shell.GetFolderByPage(pageSize, pageIndex, out isEndPage);
				} else {
					if (shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}") {
						files2 = shell.GetSubItems(true);

						try {
							var array = Directory.GetLogicalDrives();
							var filesNew = new List<DataSourceShell>();

							// An item is kept only if its path answers within the 0.2 timeout,
							// appears exactly in the logical drive list and is a fixed drive; a
							// null from either check drops it too.
							foreach (var item in files2) {
								var fileExist = CommonProvider.CheckPathExistWithTimeout(item.Path, 0.2);
								if (!fileExist.HasValue || fileExist.Value == false)
									continue;

								if (!array.Contains(item.Path))
									continue;

								var drivetype = CommonProvider.GetDriveType(item.Path);
								if (drivetype == null)
									continue;
								if (drivetype != DriveType.Fixed)
									continue;

								filesNew.Add(item);
							}

							files2 = filesNew;
						}
						catch {
							return null;
						}
					} else {
						files2 = shell.GetSubItems(true);
					}
				}

			}
			catch (Exception ex) {

			}
			// The outer catch swallows shell errors and leaves files2 null, so such failures end
			// here as a null result.
			if (CommonProvider.IsNull(files2)) {
				return null;
			}
			var resultList = new List<DefaultExplorerData>();
			foreach (var item in files2) {
				var explorerItem = GetDataFromShellForTree(item);
				resultList.Add(explorerItem);
			}

			// Only a non-empty list replaces the static cache, so an empty listing keeps the
			// previously cached partitions.
			if (shell.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" &&
				resultList.FirstOrDefault() != null) {
				cacheDataForPartitions = resultList.ToList();
			}

			return resultList.Select(o => (FileExplorerData)o).ToList();
		}

		public override IEnumerable<FileExplorerData> EnumerateFileSystemEntries(bool bExcludeWithDefaultFilters = false) {
			try {
				if (Directory.Exists(FullPath) && !FullPath.EndsWith(Environment.UserName)) {
					{
						// For the desktop folder with a shell, shell sub-items minus two excluded
						// parsing names come first, followed by the desktop's files; its
						// subdirectories are not read from disk here.
						if (FullPath == Environment.GetFolderPath(Environment.SpecialFolder.Desktop)) {
							var shell = ShellObject as DataSourceShell;
							if (shell != null) {
								var items = shell.GetSubItems();
								if (CommonProvider.IsNull(items))
									return null;

								var resultList = new List<FileExplorerData>();
								foreach (var item in items) {
									if (item.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}" || item.ParsingName == "::{208D2C60-3AEA-1069-A2D7-08002B30309D}") {
										continue;
									}

									resultList.Add(GetDataFromShell(item));
								}

								var paths = Directory
									.EnumerateFiles(FullPath)
									.Where(o => CommonProvider.CheckFileAttributes(o));

								foreach (var path in paths) {
									resultList.Add(GetFileSystemEntryDataFromPath(path));
								}
								return resultList;
							}
							// These sequences are lazy, so I/O errors during iteration happen
							// after this try has exited and are not logged here.
							return Directory
								.EnumerateFileSystemEntries(FullPath)
								.Where(o => CommonProvider.CheckFileAttributes(o))
								.Select(o => GetFileSystemEntryDataFromPath(o));
						}
						return Directory
							.EnumerateFileSystemEntries(FullPath)
							.Where(o => CommonProvider.CheckFileAttributes(o))
							.Select(o => GetFileSystemEntryDataFromPath(o));
					}
				}
				var shell1 = ShellObject as DataSourceShell;
				if (shell1 == null) {
					return null;
				}

				// Returns the shared static list itself, so whatever EnumerateDirectories cached
				// last is reused without querying the shell.
				if (shell1.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" && cacheDataForPartitions.Count > 0) {
					return cacheDataForPartitions;
				}

				List<DataSourceShell> items1 = shell1.GetSubItems();
				if (CommonProvider.IsNull(items1))
					return null;

				var resultList1 = new List<FileExplorerData>();
				foreach (var item in items1) {
					if (shell1.ParsingName == "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}") {
						// Keeps only sub-items whose path CommonProvider.IsContains finds among
						// the logical drive names.
						var array = Environment.GetLogicalDrives();
						if (!CommonProvider.IsContains(array, item.Path)) {
							continue;
						}
					}
					//去掉 Search;
					if (item.ParsingName == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}") {
						continue;
					}

					//只保留允许的驱动器格式
					if (CommonProvider.IsNotNull(DataFactory.FilterDriveFormatsForInclude) &&
						!CommonProvider.IsNullOrEmpty(item.Path)) {
						var driveFormat = CommonProvider.GetDriveFormat(item.Path);

						if (CommonProvider.IsNullOrEmpty(driveFormat) ||
							!CommonProvider.IsContains(DataFactory.FilterDriveFormatsForInclude, driveFormat)) {
							continue;
						}
					}

					resultList1.Add(GetDataFromShell(item));
				}
				return resultList1;

			}
			catch (Exception ex) {
				// Any exception is logged and the method falls through to return null.
				LogHelper.Log(ex);
			}
			return null;
		}

		public override IEnumerable<FileExplorerData> EnumerateFiles(string filter) {
			try {
				// An empty filter lists every file passing CheckFileAttributes; otherwise the file
				// name must also pass CommonProvider.IsContains with the filter.
				if (CommonProvider.IsNullOrEmpty(filter)) {
					return Directory
						.EnumerateFiles(FullPath)
						.Where(o => CommonProvider.CheckFileAttributes(o))
						.Select(o => GetFileSystemEntryDataFromPath(o));
				}
				return Directory
					.EnumerateFiles(FullPath)
					.Where(o => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(Path.GetFileName(o), filter))
					.Select(o => GetFileSystemEntryDataFromPath(o));
			}
			catch (Exception ex) {
				LogHelper.Log(ex);
			}
			return null;
		}

		public override IEnumerable<FileExplorerData> EnumerateDirectories(string filter) {
			try {
				// Same filtering as EnumerateFiles, applied to subdirectories;
				// GetFileSystemEntryDataFromPath gives each one Size -1 and its last write time.
				if (CommonProvider.IsNullOrEmpty(filter)) {
					return Directory
						.EnumerateDirectories(FullPath)
						.Where(o => CommonProvider.CheckFileAttributes(o))
						.Select(o => GetFileSystemEntryDataFromPath(o));
				}
				return Directory
					.EnumerateDirectories(FullPath)
					.Where(o => CommonProvider.CheckFileAttributes(o) && CommonProvider.IsContains(Path.GetFileName(o), filter))
					.Select(o => GetFileSystemEntryDataFromPath(o));
			}
			catch (Exception ex) {
				LogHelper.Log(ex);
			}
			return null;
		}

		public override void LoadIcon() {
			try {
				string type = string.Empty;
				// An icon that is already loaded is never reloaded.
				if (Icon != null)
					return;
				// A non-empty Extension means a file; LoadFileInfo still runs for every file, and
				// the dictionaries only record the first type name and icon per extension, while
				// folders skip them.
				if (!string.IsNullOrEmpty(Extension)) {
					Icon = CommonProvider.LoadFileInfo(FullPath, out type);
					FileType = type;
					if (!string.IsNullOrEmpty(type) && !cacheTypeNames.ContainsKey(Extension)) {
						cacheTypeNames.Add(Extension, type);
					}
					if (Icon != null && !cacheIcons.ContainsKey(Extension))
						cacheIcons.Add(Extension, Icon);
				} else {
					Icon = CommonProvider.LoadFileInfo(FullPath, out type);
					FileType = type;
				}
			}
			catch (Exception ex) {
				Log.Loger.WriteLine("LoadIcon Exception:" + ex.ToString());
			}
		}

		#endregion

		#region object override

		public override string ToString() {
			return string.Format("DefaultExplorerData:{0}", FullPath);
		}

		#endregion

		public override FileExplorerData InsertFromPath(string path) {
			// Returns null when path is not an existing directory.
			return GetDataFromPath(path);
		}

		public override FileExplorerData InsertFromShell(DataSourceShell shell) {
			return GetDataFromShell(shell);
		}

		/// <summary>
		///     手动释放 shellObject
		/// </summary>
		public override void Dispose() {
			try {
				// Clearing ShellObject makes a second Dispose do nothing; any exception raised
				// while disposing is swallowed.
				if (ShellObject != null) {
					var shell = ShellObject as DataSourceShell;
					if (shell != null) {
						shell.Dispose();
					}
					ShellObject = null;
				}
			}
			catch {
			}
		}
	}
}
