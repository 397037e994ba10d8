/*
 * Keeps a resumable upload in a temp folder as two files per upload id: a ".chunks" data file that
 * each chunk is appended to, and a ".info" JSON file holding the id, the next expected offset and
 * the expiry time. A caller first runs one of the Init overloads, which sets CurrentChunkInfo
 * (and, for commits, CommitParam). UploadChunk and Commit then use that shared state. UploadChunk
 * appends data and rewrites the state file, and Commit moves the data file to its final path under
 * the base folder and deletes both temp files.
 */
namespace NBWcfRestLib.Files
{
    using LitJson;
    using NBWcfRestLib.Common;
    using System;
    using System.IO;
    using System.Text;

    internal class ChunkUploader
    {
        private const string ChunkFileExtension = ".chunks";
        private const string ChunkInfoFileExtension = ".info";
        private ServiceInfo TheServiceInfo;

        private string TempFolderPath
        {
            get
            {
                return TheServiceInfo.TempPath;
            }
        }
        /// <summary>
        /// Set by Init; UploadChunk and Commit dereference it, so calling them before a successful
        /// Init throws.
        /// </summary>
        ChunkUploadInfo CurrentChunkInfo;
        CommitChunkUploadParams CommitParam;
        /// <summary>
        /// The temp folder is created here so that later appends and state writes can assume it
        /// exists.
        /// </summary>
        public ChunkUploader(ServiceInfo serviceInfo)
        {
            this.TheServiceInfo = serviceInfo;
            if (!UtilityFunctions.IsDir(this.TempFolderPath))
            {
                UtilityFunctions.CreateDirectory(this.TempFolderPath);
            }
        }

        /// <summary>
        /// An empty or whitespace id starts a new upload, and any other id loads saved state. The
        /// caller's offset must equal the stored one. For example, if 8192 is stored and 4096 is
        /// sent, this returns InvalidOffest with correctOffset set to 8192 so the client can resume
        /// from there.
        /// </summary>
        public ErrorCode Init(string uploadID, int offset, ref long correctOffset, ref string ExpireTime)
        {
            CurrentChunkInfo = CreateUploaderInfo(uploadID);
            if (CurrentChunkInfo == null)
            {
                return ErrorCode.InvalidId;
            }

            if (offset != CurrentChunkInfo.Offset)
            {
                correctOffset = CurrentChunkInfo.Offset;
                ExpireTime = CurrentChunkInfo.ExpireTime;
                return ErrorCode.InvalidOffest;
            }

            // If the stored expiry string fails to parse, this check is skipped and the upload is
            // not treated as expired.
            DateTime dtTimeOutStamp;
            var parseResult = DateTime.TryParse(CurrentChunkInfo.ExpireTime, out dtTimeOutStamp);
            if (parseResult && DateTime.UtcNow > dtTimeOutStamp)
            {
                return ErrorCode.Expired;
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Only resumes existing state; unlike the other overload, this one never creates a new
        /// upload.
        /// </summary>
        public ErrorCode Init(CommitChunkUploadParams commitParam)
        {
            if (commitParam == null)
            {
                return ErrorCode.InvalidParams;
            }
            this.CommitParam = commitParam;
            this.CurrentChunkInfo = this.LoadChunkState(commitParam.UploadID);
            if (this.CurrentChunkInfo == null)
            {
                return ErrorCode.InvalidId;
            }
            return ErrorCode.OK;
        }

        private ChunkUploadInfo CreateUploaderInfo(string uploaderId)
        {
            if (string.IsNullOrWhiteSpace(uploaderId))
            {
                return this.CreateNewUplodInfo();
            }
            else
            {
                return this.LoadChunkState(uploaderId);
            }
        }

        /// <summary>
        /// Expires 24 hours after creation, in UTC. The new state lives only in memory until
        /// UploadChunk saves it, so an upload that gets no chunk leaves no state file to resume
        /// from.
        /// </summary>
        private ChunkUploadInfo CreateNewUplodInfo()
        {
            var newInfo = new ChunkUploadInfo()
            {
                UploadID = Guid.NewGuid().ToString("N"),
                ExpireTime = (DateTime.UtcNow + System.TimeSpan.FromHours(24)).ToString(Constant.TimeStringFormat),
                Offset = 0,
            };
            return newInfo;
        }

        /// <summary>
        /// Makes a single Read call of at most MaxChunkSize bytes, which may return fewer. Only the
        /// bytes actually read are appended and added to Offset, so an offset of 8192 plus a
        /// 4096-byte read gives 12288. FileMode.Append creates the data file on the first chunk.
        /// </summary>
        public ChunkUploadInfo UploadChunk(Stream stream)
        {
            var chunkFileName = GetChunkFileName(this.CurrentChunkInfo.UploadID, false);
            LogHelper.WriteLine("UploadChunk file: {0}", chunkFileName);
            using (var destStream = new FileStream(chunkFileName, FileMode.Append, FileAccess.Write, FileShare.None))
            {
                var buffer = new System.Byte[this.TheServiceInfo.MaxChunkSize];
                var readSize = stream.Read(buffer, 0, this.TheServiceInfo.MaxChunkSize);
                LogHelper.WriteLine("UploadChunk read data size: {0}", readSize);
                destStream.Write(buffer, 0, readSize);
                LogHelper.WriteLine("UploadChunk write data size: {0}", readSize);
                CurrentChunkInfo.Offset += readSize;
            }
            // State is saved after the data stream is closed, so the stored offset matches the
            // bytes already written to the data file.
            SaveChunkState(CurrentChunkInfo);
            LogHelper.WriteLine("UploadChunk finished");
            return this.CurrentChunkInfo;
        }

        public MetadataInfo Commit()
        {
            MetadataInfo metaInfo = new MetadataInfo();
            try
            {
                string committedFile = Path.Combine(CommitParam.BasePath.LocalPath, CommitParam.WorkingPath);
                // The combined path is checked so that a WorkingPath leading outside BasePath is
                // refused before any file is touched.
                if (!FileTransfer.IsPathUnderBase(CommitParam.BasePath.LocalPath, committedFile))
                {
                    throw new UnauthorizedAccessException("Path is outside the base folder: " + CommitParam.WorkingPath);
                }
                string fileFolder = Path.GetDirectoryName(committedFile);
                UtilityFunctions.CreateDirectory(fileFolder);
                // File.Move fails when the target exists, so an existing file is deleted first and
                // then replaced.
                if (File.Exists(committedFile))
                {
                    File.Delete(committedFile);
                }
                File.Move(GetChunkFileName(CurrentChunkInfo.UploadID), committedFile);
                // The moved data file is gone from its temp path by now; the existence checks in
                // CleanChunkState let it remove just the info file.
                CleanChunkState(CurrentChunkInfo.UploadID);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLine("Commit Error:{0}", ex);
                // Errors are logged and rethrown, and the temp files stay in place when a commit
                // fails.
                throw;
            }
            return metaInfo;
        }

        private string GetChunkFileName(string uploadId, bool isChunkInfo = false)
        {
            var chunkExtesion = isChunkInfo ? ChunkInfoFileExtension : ChunkFileExtension;
            return Path.Combine(this.TempFolderPath, uploadId + chunkExtesion);
        }

        private void SaveChunkState(ChunkUploadInfo chunkInfo)
        {
            var infoFile = GetChunkFileName(chunkInfo.UploadID, true);
            var data = JsonMapper.ToJson(chunkInfo);
            File.WriteAllText(infoFile, data, Encoding.UTF8);
        }

        private ChunkUploadInfo LoadChunkState(string uploderId)
        {
            // Ids with characters that are invalid in file names are rejected, so the id is used
            // only as a plain file name inside the temp folder. A missing info file also yields
            // null, which Init reports as InvalidId.
            if (uploderId != null && uploderId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }
            var infoFile = Path.Combine(this.TempFolderPath, uploderId + ChunkInfoFileExtension);
            if (!File.Exists(infoFile))
            {
                return null;
            }
            var data = File.ReadAllText(infoFile);
            // Fields are read by the property names that JsonMapper wrote in SaveChunkState.
            var jsonData = JsonMapper.ToObject(data);
            var chunkInfo = new ChunkUploadInfo()
            {
                UploadID = (string)jsonData["UploadID"],
                Offset = (int)jsonData["Offset"],
                ExpireTime = (string)jsonData["ExpireTime"],
            };
            return chunkInfo;
        }

        private void CleanChunkState(string uploadId)
        {
            var infoFile = GetChunkFileName(uploadId, true);
            var chunkFile = GetChunkFileName(uploadId, false);
            if (File.Exists(infoFile))
            {
                File.Delete(infoFile);
            }
            if (File.Exists(chunkFile))
            {
                File.Delete(chunkFile);
            }
        }

        private void CleanExpiredChunks()
        {
        }
    }
}
