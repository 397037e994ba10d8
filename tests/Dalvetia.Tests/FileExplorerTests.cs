/*
 * Tests the file explorer model against a throwaway folder tree. One test covers the helper's
 * collection of files by extension filter, and the other covers the three-state check marks of a
 * FolderInfo tree. Each test gets its own temp root, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalvetia.Dashboard.FileExplorer;
using Dalvetia.Dashboard.FileExplorer.Model;
using Xunit;

namespace Dalvetia.Tests
{
    public class FileExplorerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random root under
        /// the temp folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        private string WriteFile(params string[] parts)
        {
            // The parts are joined under root, so ("Trip", "Beach.jpg") gives root/Trip/Beach.jpg.
            // The parent folders are created first, and each file holds its own path as text.
            string path = Path.Combine(root, Path.Combine(parts));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, path);
            return path;
        }

        [Fact]
        public void CollectPathFilePaths_FindsTheFilesOfTheFilterBeneathTheCheckedFolder_ButNoHiddenOnes()
        {
            // Only two files are expected: the extension matches in any case (".JPG") and in
            // subfolders. A .txt file, a .txt inside a folder whose name contains ".jpg", a .jpg
            // under a dot folder and a hidden dot file must all be left out.
            string photo = WriteFile("Photo.JPG");
            string nested = WriteFile("Trip", "Beach.jpg");
            WriteFile("Notes.txt");
            WriteFile("Old.jpg files", "List.txt");
            WriteFile(".cache", "Thumb.jpg");
            string hidden = WriteFile(".Old.jpg");
            File.SetAttributes(hidden, File.GetAttributes(hidden) | FileAttributes.Hidden);

            // A first helper is stopped before a second one collects, and the second must still
            // find the files.
            new FileExplorerHelper(new List<string> { root }, new List<string> { ".jpg" }).StopCollectPathAsync();
            var helper = new FileExplorerHelper(new List<string> { root }, new List<string> { ".jpg" });
            List<string> found = helper.CollectPathFilePaths().OrderBy(o => o).ToList();

            Assert.Equal(new[] { photo, nested }.OrderBy(o => o), found);
        }

        [Fact]
        public void FolderInfo_IsCheckedWhenAllBeneathIt_PartlyWhenSome_AndUncheckingClearsItsFiles()
        {
            var folder = new FolderInfo { FullPath = @"C:\Data", AllFiles = new List<string> { @"C:\Data\a.doc" } };
            var photos = new FolderInfo { FullPath = @"C:\Data\Photos", ParentNode = folder, AllFiles = new List<string>() };
            var music = new FolderInfo { FullPath = @"C:\Data\Music", ParentNode = folder, AllFiles = new List<string>() };
            folder.ChildNodes.Add(photos);
            folder.ChildNodes.Add(music);

            photos.IsChecked = true;
            music.IsChecked = true;
            // Both subfolders are checked, but the parent's own file is not in CheckedFiles, so
            // the parent is partly checked (null).
            Assert.Null(folder.IsChecked);

            folder.CheckedFiles.Add(@"C:\Data\a.doc");
            folder.VerifyCheckState();
            Assert.True(folder.IsChecked);

            // Unchecking the parent carries down to its children and empties its own checked
            // files.
            folder.IsChecked = false;
            Assert.False(photos.IsChecked);
            Assert.Empty(folder.CheckedFiles);
        }
    }
}
