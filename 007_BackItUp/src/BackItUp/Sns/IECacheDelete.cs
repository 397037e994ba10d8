using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace BackItUp.Sns
{
    /// <summary>
    /// Clears the WinINet cache in two passes. It deletes the cache groups first, then walks every
    /// remaining cache entry and deletes it by its source URL.
    /// </summary>
    public class IECacheDelete
    {
        /// <summary>
        /// The explicit offsets are those of a 32-bit process (4-byte pointers, 80 bytes in all).
        /// DeleteCache reads the source URL pointer at the native pointer size itself.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 80)]
        public struct INTERNET_CACHE_ENTRY_INFOA
        {
            [FieldOffset(0)]
            public uint dwStructSize;        // size of this structure. Used in version check
            [FieldOffset(4)]
            public IntPtr lpszSourceUrlName;    // pointer to string containing name of the cache entry
            [FieldOffset(8)]
            public IntPtr lpszLocalFileName;    // pointer to string containing name of the local file
            [FieldOffset(12)]
            public uint CacheEntryType;    // cache type bit mask
            [FieldOffset(16)]
            public uint dwUseCount;        // current users count of the cache entry
            [FieldOffset(20)]
            public uint dwHitRate;         // num of times the cache entry was retrieved
            [FieldOffset(24)]
            public uint dwSizeLow;         // low DWORD of size of file in bytes    
            [FieldOffset(28)]
            public uint dwSizeHigh;        // high DWORD of size of file in bytes
            [FieldOffset(32)]
            public System.Runtime.InteropServices.FILETIME LastModifiedTime;    // last modified time of the file in GMT format
            [FieldOffset(40)]
            public System.Runtime.InteropServices.FILETIME ExpireTime;          // expire time of the file in GMT format
            [FieldOffset(48)]
            public System.Runtime.InteropServices.FILETIME LastAccessTime;      // last accessed time in GMT format
            [FieldOffset(56)]
            public System.Runtime.InteropServices.FILETIME LastSyncTime;        // last time the URL was synchronized in GMT format
            [FieldOffset(64)]
            public IntPtr lpHeaderInfo;         // pointer to the null-terminated http header string
            [FieldOffset(68)]
            public uint dwHeaderInfoSize;  // header info size
            [FieldOffset(72)]
            public IntPtr lpszFileExtension;    // ptr to string that describes the file's extension
            /// <summary>
            /// dwReserved and dwExemptDelta share offset 76, as in a C union, so writing either
            /// field changes the other.
            /// </summary>
            [FieldOffset(76)]
            public uint dwReserved;        // obsolete
            [FieldOffset(76)]
            public uint dwExemptDelta;     // how long a file should remain in the cache; dwreserved is an obsolete member variable   
        };

        //when this flags is supplied with a handle to the session, the handle and any child handles derived 
        //from it will be invalid after the last handle has been closed
        public const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "FindFirstUrlCacheGroup",
            CallingConvention = CallingConvention.StdCall)]
        public extern static IntPtr FindFirstUrlCacheGroup(
                  int dwFlags,
                  int dwFilter,
                  IntPtr lpSearchCondition,
                  int dwSearchCondition,
                  ref long lpGroupId,
                  IntPtr lpReserved);


        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "FindNextUrlCacheGroup",
            CallingConvention = CallingConvention.StdCall)]
        public extern static bool FindNextUrlCacheGroup(
          IntPtr hFind,
          ref long lpGroupId,
          IntPtr lpReserved
        );

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "DeleteUrlCacheGroup",
            CallingConvention = CallingConvention.StdCall)]
        public extern static bool DeleteUrlCacheGroup(
            long GroupId,
            int dwFlags,
            IntPtr lpReserved
         );

        /// <summary>
        /// The ANSI entry point is bound explicitly, so lpszSourceUrlName points to a single-byte
        /// string. It is passed to DeleteUrlCacheEntryA unchanged and is never turned into a
        /// managed string.
        /// </summary>
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "FindFirstUrlCacheEntryA",
            CallingConvention = CallingConvention.StdCall)]
        public extern static IntPtr FindFirstUrlCacheEntry(
            [MarshalAs(UnmanagedType.LPTStr)] string lpszUrlSearchPattern,
            IntPtr lpFirstCacheEntryInfo,
            ref int lpdwFirstCacheEntryInfoBufferSize);

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "FindNextUrlCacheEntryA",
            CallingConvention = CallingConvention.StdCall)]
        public extern static bool FindNextUrlCacheEntry(
            IntPtr hFind,
            IntPtr lpNextCacheEntryInfo,
            ref int lpdwNextCacheEntryInfoBufferSize);

        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "InternetSetOption", CallingConvention = CallingConvention.StdCall)]
        public extern static bool InternetSetOption(
            IntPtr hInternet,
            int dwOption,
            IntPtr lpBuffer,
            int lpdwBufferLength);

        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            EntryPoint = "DeleteUrlCacheEntryA",
            CallingConvention = CallingConvention.StdCall)]
        public extern static bool DeleteUrlCacheEntry(IntPtr lpszUrlName);

        /// <summary>
        /// This attribute lets the catch below see corrupted-state exceptions, such as an access
        /// violation raised while reading native buffers. The routine then logs them instead of
        /// letting them end the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void DeleteCache()
        {
            try
            {
                //Indicates that all of the cache groups in the user's system should be enumerated
                const int CACHEGROUP_SEARCH_ALL = 0x0;
                //Indicates that all the cache entries that are associated with the cache group
                //should be deleted, unless the entry belongs to another cache group.
                const int CACHEGROUP_FLAG_FLUSHURL_ONDELETE = 0x2;
                //File not found.
                const int ERROR_FILE_NOT_FOUND = 0x2;
                //The handle is invalid.
                const int ERROR_INVALID_HANDLE = 6;
                //No more data is available.
                const int ERROR_NO_MORE_ITEMS = 259;

                //Pointer to a GROUPID variable
                long groupId = 0;

                //Indicates the beginning of the enumeration. 
                //This parameter should be zero on the first call to the function

                int cacheEntryInfoBufferSizeInitial = 0;
                int cacheEntryInfoBufferSize = 0;
                IntPtr cacheEntryInfoBuffer = IntPtr.Zero;
                INTERNET_CACHE_ENTRY_INFOA internetCacheEntry;
                IntPtr enumHandle = IntPtr.Zero;
                bool result = false;
                //Delete the groups first.
                //Groups may not always exist on the system.
                //For more information, visit the following Microsoft Web site:
                //http://msdn.microsoft.com/library/?url=/workshop/networking/wininet/overview/cache.asp
                //By default, a URL does not belong to any group. Therefore, that cache may become
                //empty even when the CacheGroup APIs are not used because the existing URL does not belong to any group.
                enumHandle =
                  FindFirstUrlCacheGroup(
                  0,
                  CACHEGROUP_SEARCH_ALL,
                  IntPtr.Zero,
                  0,
                  ref groupId,
                  IntPtr.Zero);

                // This returns early when the last Win32 error reports that there are no more
                // items.
                if (enumHandle != IntPtr.Zero && ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    return;

                int error;
                do
                {
                    // Each group found is deleted together with its URLs. An entry that also
                    // belongs to another group is kept by that flag.
                    result =
                      DeleteUrlCacheGroup(
                        groupId,
                        CACHEGROUP_FLAG_FLUSHURL_ONDELETE,
                        IntPtr.Zero);

                    result =
                      FindNextUrlCacheGroup(
                        enumHandle,
                        ref groupId,
                        IntPtr.Zero);

                    // This is reset on every pass so that an error code from an earlier pass
                    // cannot end the loop.
                    error = 0;

                    if (!result)
                    {
                        // A failed FindNextUrlCacheGroup ends the group walk, including the normal
                        // end of the list, and the entry pass then runs.
                        error = Marshal.GetLastWin32Error();
                        Utilities.Log.Loger.WriteLine("!!!!!!!!!!!!! FindNextUrlCacheGroup error : " + error + " group Id: " + groupId);
                       break;
                    }


                }while (error != ERROR_INVALID_HANDLE);

                // In this probe call there is no buffer, so the call only writes the buffer size
                // needed for the first entry into cacheEntryInfoBufferSizeInitial.
                enumHandle =
                    FindFirstUrlCacheEntry(
                      null,
                      IntPtr.Zero,
                      ref cacheEntryInfoBufferSizeInitial);

                // An empty cache or a size of zero or less ends the routine before any memory is
                // allocated.
                if ((enumHandle == IntPtr.Zero && ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    || cacheEntryInfoBufferSizeInitial <= 0)
                    return;

                cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                // From this point cacheEntryInfoBufferSize holds the real allocation size.
                // cacheEntryInfoBufferSizeInitial is the in/out argument that each call
                // overwrites.
                cacheEntryInfoBuffer = Marshal.AllocHGlobal(cacheEntryInfoBufferSize);
                enumHandle =
                  FindFirstUrlCacheEntry(
                    null,
                    cacheEntryInfoBuffer,
                    ref cacheEntryInfoBufferSizeInitial);

                do
                {
                    internetCacheEntry = (INTERNET_CACHE_ENTRY_INFOA)Marshal.PtrToStructure(
                                        cacheEntryInfoBuffer, typeof(INTERNET_CACHE_ENTRY_INFOA));
                    // The size argument is restored to the full allocation before each call,
                    // because the previous call may have lowered it to the size of a smaller
                    // entry.
                    cacheEntryInfoBufferSizeInitial = cacheEntryInfoBufferSize;
                    // The source URL pointer follows the leading DWORD, aligned to the native pointer size.
                    result =
                              DeleteUrlCacheEntry(
                                Marshal.ReadIntPtr(cacheEntryInfoBuffer, IntPtr.Size));

                    result =
                      FindNextUrlCacheEntry(
                        enumHandle,
                        cacheEntryInfoBuffer,
                        ref cacheEntryInfoBufferSizeInitial);

                    if (!result)
                    {
                        int LastError = Marshal.GetLastWin32Error();
                        Utilities.Log.Loger.WriteLine("!!!!!!!!!!!!! FindNextUrlCacheEntry error : " + LastError);
                    }

                    // When an entry does not fit, the API reports the size it needs. The buffer
                    // grows to that size and the same step is retried once. The buffer only ever
                    // grows.
                    if (!result && cacheEntryInfoBufferSizeInitial > cacheEntryInfoBufferSize)
                    {
                        cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                        cacheEntryInfoBuffer = Marshal.ReAllocHGlobal(
                                                                      cacheEntryInfoBuffer, (IntPtr)cacheEntryInfoBufferSize);

                        result =
                                  FindNextUrlCacheEntry(
                                    enumHandle,
                                    cacheEntryInfoBuffer,
                                    ref cacheEntryInfoBufferSizeInitial);
                    }
                }
                while (result);
                // The buffer is freed only on this path. An early return above happens before
                // anything is allocated.
                Marshal.FreeHGlobal(cacheEntryInfoBuffer);
            }
            catch (Exception e)
            {
                Utilities.Log.Loger.WriteLine("!!!!!!!!!!!!!!!!!Crash: " + e.Message);

            }
        } 
    }
}
