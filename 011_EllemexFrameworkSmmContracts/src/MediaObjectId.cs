using System;
using System.Globalization;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Reflection.Emit;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gmd2 Id for additional Media Object meta data
    /// </summary>
    [ComVisible(true)]
    [Guid("510F0929-2E03-4E7D-9BA6-E6A27B78D576")]
    [ComDefaultInterface(typeof(IMediaObjectId))]
    public class MediaObjectId : IMediaObjectId, IEquatable<IMediaObjectId>
    {
        /// <summary>
        /// The array form feeds string.Split and the string form feeds Contains. Both must stay
        /// equal to SeparatorChar.
        /// </summary>
        static readonly char[] SeparatorCharAsArray = new char[] { ':' };

        /// <summary>
        /// Gets a string containing the single separator char
        /// </summary>
        public static readonly string SeparatorCharAsString = new string(SeparatorCharAsArray);

        /// <summary>
        /// The separator char
        /// </summary>
        public const char SeparatorChar = ':';

        /// <summary>
        /// Filled on the first ToString call and cleared again by SetId. The two hash
        /// fields below are cached the same way.
        /// </summary>
        string mystring;

        /// <summary>
        /// Creates an instance of MediaObjectId
        /// </summary>
        public MediaObjectId()
        {
        }

        /// <summary>
        /// Creates an instance of MediaObjectId
        /// </summary>
        /// <param name="folderId">The folder id</param>
        /// <param name="baseName">The object's base name</param>
        public MediaObjectId(long folderId, string baseName)
        {
            // A null base name raises ArgumentException, not ArgumentNullException. The colon ban
            // keeps ToString output parseable by SetId: (12, "CAT.JPG") gives "12:CAT.JPG".
            if (baseName == null)
            {
                throw new ArgumentException("Base name is null", "baseName");
            }
            if (baseName.Contains(SeparatorCharAsString))
            {
                throw new ArgumentException("Base name contains a colon", "baseName");
            }
            FolderId = folderId;
            BaseName = baseName;
        }

        /// <summary>
        /// Creates an instance of MediaObjectId
        /// </summary>
        /// <param name="t">The predefiend id</param>
        /// <param name="baseName">The object's base name</param>
        internal MediaObjectId(MediaObjectIdType t, string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentException("Base name is null", "baseName");
            }
            if (baseName.Contains(SeparatorCharAsString))
            {
                throw new ArgumentException("Base name contains a colon", "baseName");
            }
            // Predefined types are stored as their numeric enum value in FolderId. The Is* checks
            // elsewhere compare against that value.
            FolderId = (int)t;
            BaseName = baseName;
        }

        /// <summary>
        /// Creates an instance of MediaObjectId
        /// </summary>
        /// <param name="serializedId">The serialized id</param>
        /// <exception cref="System.ArgumentException">The separator was not found in the given string or folderId is not a valid long</exception>
        public MediaObjectId(string serializedId)
        {
            SetId(serializedId);
        }

        /// <summary>
        /// Sets the id by serializing it.
        /// </summary>
        /// <param name="serializedId">The serialized id</param>
        public void SetId(string serializedId)
        {
            // Null and empty both raise ArgumentNullException.
            if (string.IsNullOrEmpty(serializedId))
            {
                throw new ArgumentNullException("serializedId");
            }
            // Exactly one colon is required. "12:CAT.JPG" splits into two parts. "12" or "1:2:x"
            // throws. "12:" is accepted with an empty BaseName.
            string[] idParts = serializedId.Split(SeparatorCharAsArray);
            if (idParts.Length != 2)
            {
                throw new ArgumentException("Separator not found", "serializedId");
            }
            // Invariant culture makes "-7" parse the same everywhere. A non-numeric folder part
            // throws FormatException, and one beyond the long range throws OverflowException.
            this.FolderId = long.Parse(idParts[0], CultureInfo.InvariantCulture);
            this.BaseName = idParts[1];
            mystring = null;
            fileStoreDistributionHash = 0;
            longHash = 0;
        }

        /// <summary>
        /// Returns a string representation where the two parts folderId and baseName are joined by the separator char.
        /// </summary>
        /// <returns>The string representation</returns>
        public override string ToString()
        {
            // The lock guards the lazy cache. The extra capacity of 10 is only a StringBuilder
            // sizing hint. A null BaseName, left by the parameterless constructor, throws here.
            lock (this)
            {
                if (mystring == null)
                {
                    StringBuilder sb = new StringBuilder(10 + BaseName.Length);
                    sb.Append(FolderId);
                    sb.Append(':');
                    sb.Append(BaseName);
                    mystring = sb.ToString();
                }
                return mystring;
            }
        }

        /// <summary>
        /// Gets the base name
        /// </summary>
        public string BaseName { get; protected set; }

        /// <summary>
        /// Gets the folder id
        /// </summary>
        public long FolderId { get; protected set; }

        /// <summary>
        /// Is EllemexConnect!
        /// </summary>
        public bool IsEllemexConnectFileId
        {
            get { return FolderId == -7; }
        }

        #region Implement IEquatable<IMediaObjectId>
        /// <summary>
        /// Checks whether this MediaObjectId instance equals the other one
        /// </summary>
        /// <param name="other">The other MediaObjectId</param>
        /// <returns>true if both equal, else false</returns>
        public bool Equals(IMediaObjectId other)
        {
            // Matches any IMediaObjectId implementation with the same parts. BaseName is compared
            // ordinally, so "cat.jpg" and "CAT.JPG" are different ids.
            if (other == null)
                return false;
            return FolderId == other.FolderId && BaseName == other.BaseName;
        }

        /// <summary>
        /// Checks whether this MediaObjectId instance equals some other object
        /// </summary>
        /// <param name="obj">The other object</param>
        /// <returns>true if both are MediaObjectIds and equal, else false</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as IMediaObjectId);
        }

        /// <summary>
        /// Gets a hashcode for this MediaObjectIds instance
        /// </summary>
        /// <returns>A hash code for this MediaObjectIds instance</returns>
        public override int GetHashCode()
        {
            // Uses the same two parts as Equals, so equal ids hash equally. Throws while BaseName
            // is null.
            return FolderId.GetHashCode() + BaseName.GetHashCode();
        }
        #endregion

        int fileStoreDistributionHash = 0;

        /// <summary>
        /// Gets hash to use for the file distribution
        /// </summary>
        public int FileStoreDistributionHash
        {
            get
            {
                lock (this)
                {
                    // 0 means "not computed yet", so a real result of 0 is stored as 1. Each step
                    // is hash*33 + char, wrapping on overflow, and string.GetHashCode is not used.
                    // Example: "1:a" gives 3 → 148 → 4942 → 163183.
                    if (fileStoreDistributionHash == 0)
                    {
                        string str = ToString();
                        int hash = str.Length;
                        for (int i = 0; i < str.Length; i++)
                        {
                            hash = ((hash << 5) + hash) + str[i];
                        }
                        if (hash == 0)
                        {
                            hash = 1;
                        }
                        fileStoreDistributionHash = hash;
                    }
                    return fileStoreDistributionHash;
                }
            }
        }

        long longHash = 0;
        /// <summary>
        /// Gets a value indicating a long hash value
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="long")]
        public long LongHash
        {
            get
            {
                lock (this)
                {
                    if (longHash == 0)
                    {
                        string str = ToString();

                        // Same formula as FileStoreDistributionHash but in 64 bits. Both give
                        // 163183 for "1:a", and they differ once the 32-bit value would wrap.
                        long hash = str.Length;
                        for (int i = 0; i < str.Length; i++)
                        {
                            hash = ((hash << 5) + hash) + str[i];
                        }
                        if (longHash == 0)
                        {
                            longHash = 1;
                        }
                        longHash = hash;
                    }
                    return longHash;
                }
            }
        }
    }
}
