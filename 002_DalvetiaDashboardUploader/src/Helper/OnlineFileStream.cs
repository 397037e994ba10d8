/*
 * Exposes a local file as a COM IStream for an upload consumer that pulls data through Read,
 * reporting progress and honouring cancel and pause along the way. The constructor opens the file
 * for shared reading and records its length; if opening fails it leaves the stream null, and Read,
 * Seek and Stat then mark the WorkUploadFile Failed and throw a COMException. Read, Seek and Stat
 * do the work, while Clone, Commit, CopyTo, LockRegion, Revert, SetSize and UnlockRegion throw
 * NotSupportedException. The owner closes the file through ReleaseFile.
 */
using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using Dalvetia.Dashboard.Contract.DataItem;
using System.Diagnostics;
using Utilities.Log;
using Dalvetia.Dashboard.Uploader.Online;

namespace Dalvetia.Dashboard.Uploader.Helper
{
    public class OnlineFileStream : IStream
    {
        #region Constants for IStream
        /// <summary>
        /// These values mirror the COM STREAM_SEEK, STATFLAG and STGTY enumerations, which the
        /// IStream interface passes as plain ints.
        /// </summary>
        private const int STREAM_SEEK_SET = 0;
        private const int STREAM_SEEK_CUR = 1;
        private const int STREAM_SEEK_END = 2;
        private const int STATFLAG_DEFAULT = 0;
        private const int STATFLAG_NONAME = 1;
        private const int STATFLAG_NOOPEN = 2;
        private const int STGTY_STORAGE = 1;
        private const int STGTY_STREAM = 2;
        private const int STGTY_LOCKBYTES = 3;
        private const int STGTY_PROPERTY = 4;
        private const int E_FAIL = unchecked((int)0x80004005);

        private const int E_POINTER = unchecked((int)0x80000005);
        #endregion

        /// <summary>
        /// Stays false when the constructor could not open the file, letting callers check before
        /// handing the stream to COM.
        /// </summary>
        public bool IsValidStream
        {
            get;
            set;
        }

        private FileStream fileStream;

        private string filename;
        private WorkUploadFile uploadFile;
        private long fileSize;
        /// <summary>
        /// Running total of bytes returned by Read, used for progress; Seek does not change it.
        /// </summary>
        private long readSize;

        private UploadTaskProgressCallbackDelegate progressCallback;
        /// <summary>
        /// Chooses whether Stat reports the file path as the stream name or an empty string.
        /// </summary>
        private bool bFileName;

        /// <summary>
        /// An open failure is logged and swallowed. FileShare.Read lets other readers open the file
        /// but blocks writers while the upload runs.
        /// </summary>
        public OnlineFileStream(string fileName, WorkUploadFile uploadFile, UploadTaskProgressCallbackDelegate progressCallback, bool bFileName = true)
        {
            this.uploadFile = uploadFile;
            this.filename = fileName;
            this.progressCallback = progressCallback;
            this.IsValidStream = false;
            this.bFileName = bFileName;

            try
            {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                fileSize = fileStream.Length;
                IsValidStream = true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("new FileStream failed:" + filename + ex.Message);
            }
        }

        /// <summary>
        /// Set from another caller and checked only at the start of each Read, so the chunk already
        /// being read completes first.
        /// </summary>
        public bool IsCancelled
        {
            get;
            set;
        }

        public bool IsPaused
        {
            get;
            set;
        }
        #region IStream Members

        public void Clone(out IStream ppstm)
        {
            throw (new NotSupportedException());
        }

        public void Commit(int grfCommitFlags)
        {
            throw (new NotSupportedException());
        }

        public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm,
            long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            throw (new NotSupportedException());
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
            throw (new NotSupportedException());
        }

        /// <summary>
        /// Reads up to cb bytes into pv and reports the real count through pcbRead when that
        /// pointer is non-null; a count of 0 signals end of file to the consumer.
        /// </summary>
        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            if (fileStream == null)
            {
                Loger.WriteLine("Read fileStream == null" + this.uploadFile.FilePath);
                
                this.uploadFile.State = TaskState.Failed;
                throw new COMException("Read fileStream == null", E_FAIL);
            }

            // Cancel is checked before pause, so when both flags are set the state becomes Failed
            // rather than Pause.
            if (this.IsCancelled)
            {
                Loger.WriteLine("Read stream is cancelled" + this.uploadFile.FilePath);

                
                this.uploadFile.State = TaskState.Failed;
                throw new COMException("User Cancel the Upload process", E_FAIL);
            }

            if (this.IsPaused)
            {
                Trace.WriteLine("Read stream is Paused" + this.uploadFile.FilePath);

                this.uploadFile.State = TaskState.Pause;
                throw new COMException("User Paused the Upload process", E_FAIL);
            }


            int size = fileStream.Read(pv, 0, cb);

            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, size);
            }

            readSize += size;

            // Progress is skipped for an empty file. Otherwise, with 250,000 of 1,000,000 bytes
            // read it is 25, but it is stored and the callback fired only when it exceeds the
            // stored value by more than 2.
            if (this.fileSize != 0 && this.uploadFile != null)
            {
                double progress = 1.0 * this.readSize / this.fileSize * 100;

                if (progress > this.uploadFile.Progress + 2)
                {
                    this.uploadFile.Progress = progress;

                    if (this.progressCallback != null)
                    {
                        this.progressCallback();
                    }
                }
            }
        }

        public void Revert()
        {
            throw (new NotSupportedException());
        }

        /// <summary>
        /// Maps the COM origin onto SeekOrigin; an unrecognised origin leaves the position
        /// unchanged and reports 0 as the new position.
        /// </summary>
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            if (fileStream == null)
            {
                Trace.WriteLine("Seek fileStream == null" + this.uploadFile.FilePath);
                
                
                this.uploadFile.State = TaskState.Failed;
                throw new COMException("Seek fileStream == null", E_POINTER);
            }

            long newPos = 0;

            switch (dwOrigin)
            {
                case STREAM_SEEK_CUR:
                    newPos = fileStream.Seek(dlibMove, SeekOrigin.Current);
                    break;
                case STREAM_SEEK_END:
                    newPos = fileStream.Seek(dlibMove, SeekOrigin.End);
                    break;
                case STREAM_SEEK_SET:
                    newPos = fileStream.Seek(dlibMove, SeekOrigin.Begin);
                    break;
            }

            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, newPos);
            }
        }

        public void SetSize(long libNewSize)
        {
            throw (new NotSupportedException());
        }

        /// <summary>
        /// Fills STATSTG from the open stream and from FileInfo, which is read afresh from the path
        /// on each call.
        /// </summary>
        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            if (fileStream == null)
            {
                Trace.WriteLine("Stat fileStream == null" + this.uploadFile.FilePath);
                
                this.uploadFile.State = TaskState.Failed;
                throw new COMException("Stat fileStream == null", E_POINTER);
            }

            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG();
            pstatstg.cbSize = Marshal.SizeOf(pstatstg);

            // The name is filled only when the caller did not pass STATFLAG_NONAME.
            if ((grfStatFlag & STATFLAG_NONAME) != STATFLAG_NONAME)
            {
                if (this.bFileName)
                {
                    pstatstg.pwcsName = fileStream.Name;
                }
                else
                {
                    pstatstg.pwcsName = "";
                }
            }


            FileInfo oneFileInfor = new FileInfo(this.filename);
            // Each 64-bit file time is split into its high and low 32-bit halves. The low half of
            // 0x0000000180000000 is 0x80000000, which the int cast turns negative.
            pstatstg.ctime.dwHighDateTime = (int)(((oneFileInfor.CreationTime.ToFileTime()) >> 32) & 0xFFFFFFFF);
            pstatstg.ctime.dwLowDateTime = (int)(((oneFileInfor.CreationTime.ToFileTime())) & 0xFFFFFFFF);
            pstatstg.atime.dwHighDateTime = (int)(((oneFileInfor.LastAccessTime.ToFileTime()) >> 32) & 0xFFFFFFFF);
            pstatstg.atime.dwLowDateTime = (int)(((oneFileInfor.LastAccessTime.ToFileTime())) & 0xFFFFFFFF);
            pstatstg.mtime.dwHighDateTime = (int)(((oneFileInfor.LastWriteTime.ToFileTime()) >> 32) & 0xFFFFFFFF);
            pstatstg.mtime.dwLowDateTime = (int)(((oneFileInfor.LastWriteTime.ToFileTime())) & 0xFFFFFFFF);

            // cbSize ends up holding the stream length in bytes, replacing the struct size set
            // above.
            pstatstg.cbSize = this.fileStream.Length;
            pstatstg.type = STGTY_STREAM;
            pstatstg.grfMode = 0;
            pstatstg.grfLocksSupported = 0;
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
            throw (new NotSupportedException());
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            this.fileStream.Write(pv, 0, cb);
            Marshal.WriteInt32(pcbWritten, cb);
        }
        /// <summary>
        /// Does nothing when the constructor failed to open the file.
        /// </summary>
        public void ReleaseFile()
        {
            if (this.fileStream != null)
            {
                this.fileStream.Close(); 
            }
        }
        #endregion
    }
}
