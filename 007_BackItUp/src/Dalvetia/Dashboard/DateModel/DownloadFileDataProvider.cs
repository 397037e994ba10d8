using System;
using System.Collections.Generic;
using System.IO;
using Utilities.Log;

namespace Dalvetia.Dashboard.DateModel
{
    /// <summary>
    /// The record of the cloud files downloaded into one download folder, kept in the folder's
    /// DownloadFileData.txt (a line a file: path, modified time and size, tab-separated), so that
    /// a later run downloads only new or changed files.
    /// </summary>
    public class DownloadFileDataProvider
    {
        private const string DATA_FILE_NAME = "DownloadFileData.txt";

        private readonly string dataFile;
        private readonly Dictionary<string, string[]> files = new Dictionary<string, string[]>();

        /// <summary>
        /// Reads the record of downloadPath; an unreadable record counts as empty.
        /// </summary>
        public DownloadFileDataProvider(string downloadPath)
        {
            dataFile = Path.Combine(downloadPath, DATA_FILE_NAME);
            try
            {
                if (File.Exists(dataFile))
                {
                    foreach (string line in File.ReadAllLines(dataFile))
                    {
                        string[] fields = line.Split('\t');
                        if (fields.Length == 3)
                        {
                            files[fields[0]] = fields;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("DownloadFileDataProvider ex {0}", e);
            }
        }

        /// <summary>
        /// Whether the file at path was not downloaded yet, or changed (in time or size) since.
        /// </summary>
        public bool CheckIsNew(string path, string lastModifyTime, string bytes)
        {
            string[] fields;
            return !files.TryGetValue(path, out fields) || fields[1] != lastModifyTime || fields[2] != bytes;
        }

        /// <summary>
        /// Records a downloaded file and saves the record.
        /// </summary>
        public void WriteData(DownloadFile file)
        {
            files[file.Path] = new string[] { file.Path, file.LastModifyTime, file.Bytes };
            try
            {
                List<string> lines = new List<string>();
                foreach (string[] fields in files.Values)
                {
                    lines.Add(string.Join("\t", fields));
                }
                File.WriteAllLines(dataFile, lines);
            }
            catch (Exception e)
            {
                Loger.WriteLine("DownloadFileDataProvider.WriteData ex {0}", e);
            }
        }
    }
}
