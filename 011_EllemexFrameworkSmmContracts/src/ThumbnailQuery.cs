using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// This class represents a thumbnail query
    /// </summary>
    [ComVisible(true)]
    [Guid("6C744B05-B91D-4489-8C43-3EC58E2DFCD9")]
    [ComDefaultInterface(typeof(IThumbnailQuery))]
    public class ThumbnailQuery : IThumbnailQuery
    {
        /// <summary>
        /// Emptry ctor for use with COM
        /// </summary>
        public ThumbnailQuery()
        {
            // SourceId stays null here, and ToString dereferences it, so set SourceId before
            // calling ToString. FileModificationTimeUtc stays at DateTime.MinValue.
            UpdateMode = GmdsUpdate.Lazy;
            ExtractionMode = ThumbnailExtraction.OutOfProcess;
            Course = GtnpCourse.None;
            Sizes = new ThumbnailSize[] { ThumbnailSize.Small };
        }

        /// <summary>
        /// Creates an instance of this query
        /// </summary>
        ///<param name="mediaObjectId">The media object to query</param>
        ///<param name="fileModificationTimeUtc">The UTC file modification time</param>
        ///<param name="size">The size of the thumbnail to query</param>
        /// <param name="updateMode">Update mode to use</param>
        /// <param name="extractionMode">Extraction mode to use</param>
        public ThumbnailQuery(IMediaObjectId mediaObjectId, DateTime fileModificationTimeUtc, ThumbnailSize size,
            GmdsUpdate updateMode = GmdsUpdate.Lazy,
            ThumbnailExtraction extractionMode = ThumbnailExtraction.OutOfProcess)
        {
            // Unlike the array overload, this constructor does no validation, and it accepts any
            // IMediaObjectId.
            SourceId = mediaObjectId;
            FileModificationTimeUtc = fileModificationTimeUtc;
            // Only Local values are converted. Utc and Unspecified values are kept as they are, so
            // an Unspecified time is taken to be UTC.
            if (FileModificationTimeUtc.Kind == DateTimeKind.Local)
            {
                FileModificationTimeUtc = FileModificationTimeUtc.ToUniversalTime();
            }
            UpdateMode = updateMode;
            ExtractionMode = extractionMode;
            Course = GtnpCourse.None;
            Sizes = new ThumbnailSize[] { size };
        }

        /// <summary>
        /// Creates an instance of this query
        /// </summary>
        /// <param name="mediaObjectId">The media object to query</param>
        ///<param name="fileModificationTimeUtc">The UTC file modification time</param>
        ///<param name="sizes">The size of the thumbnails to query</param>
        /// <param name="updateMode">Update mode to use</param>
        /// <param name="extractionMode">Extraction mode to use</param>
        public ThumbnailQuery(MediaObjectId mediaObjectId, DateTime fileModificationTimeUtc, ThumbnailSize[] sizes, GmdsUpdate updateMode,
            ThumbnailExtraction extractionMode = ThumbnailExtraction.OutOfProcess)
        {
            if (sizes == null)
            {
                throw new ArgumentNullException("sizes");
            }
            // The distinct check runs first, so the ordering loop below in effect requires
            // strictly descending values. A duplicate such as {Small, Small} fails here.
            if (sizes.Distinct().Count() != sizes.Length)
            {
                throw new ArgumentException("Sizes must be distinct. They are not.", "sizes");
            }
            // Adjacent pairs are compared by their numeric enum values. For example, values 3,2,1
            // pass and 1,3 throws. An empty or one-element array passes, but FirstSize then throws
            // on an empty one.
            for (int i = 0; i < sizes.Length - 1; i++)
            {
                //this checks that sizes are ordered into descending order.
                //That is sizes[i] >= sizes[i+1]
                if ((int)sizes[i] < (int)sizes[i + 1])
                {
                    throw new ArgumentException("Sizes must be ordered from large to small. They are not.", "sizes");
                }
            }

            SourceId = mediaObjectId;
            FileModificationTimeUtc = fileModificationTimeUtc;
            if (FileModificationTimeUtc.Kind == DateTimeKind.Local)
            {
                FileModificationTimeUtc = FileModificationTimeUtc.ToUniversalTime();
            }
            UpdateMode = updateMode;
            ExtractionMode = extractionMode;
            Course = GtnpCourse.None;
            // The caller's array is kept by reference, so later changes to it show in Sizes
            // without being checked again.
            Sizes = sizes;
        }

        /// <summary>
        /// Copy constructor. Copies all properties of the other query and replaces only the sizes. 
        /// </summary>
        /// <param name="other">Another thumbnail query</param>
        /// <param name="size">The new size(s)</param>
        public ThumbnailQuery(ThumbnailQuery other, ThumbnailSize size)
        {
            // SourceId is shared, not copied. Course is carried over, while every other
            // constructor resets it to None.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            SourceId = other.SourceId;
            FileModificationTimeUtc = other.FileModificationTimeUtc;
            UpdateMode = other.UpdateMode;
            ExtractionMode = other.ExtractionMode;
            Course = other.Course;
            Sizes = new ThumbnailSize[] { size };
        }

        ///<summary>
        /// The source id
        ///</summary>
        public IMediaObjectId SourceId { get; set; }

        /// <summary>
        /// The thumbnail sizes
        /// </summary>
        public IEnumerable<ThumbnailSize> Sizes { get; set; }


        /// <summary>
        /// The thumbnail sizes as wrapped in in some class that implements non-generic IEnumerable.
        /// </summary>
        public IEnumerable ComSizes
        {
            // The getter returns Sizes itself.
            get { return Sizes; }
            set
            {
                // The setter skips the distinct and ordering checks. A null value gives an empty
                // list, not null. Each element is unboxed, so a non-ThumbnailSize element throws
                // InvalidCastException.
                List<ThumbnailSize> sizes = new List<ThumbnailSize>();
                if (value != null)
                {
                    foreach (object sizeObject in value)
                    {
                        sizes.Add((ThumbnailSize)sizeObject);
                    }
                }
                Sizes = sizes;
            }
        }
        /// <summary>
        /// Gets the first available thumbnail size
        /// </summary>
        public ThumbnailSize FirstSize
        {
            // Throws InvalidOperationException when Sizes is empty, which a null ComSizes
            // assignment can cause.
            get { return Sizes.First(); }
        }

        /// <summary>
        /// The UTC file modification time
        /// </summary>
        public DateTime FileModificationTimeUtc { get; set; }

        /// <summary>
        /// The update mode to use
        /// </summary>
        public GmdsUpdate UpdateMode { get; set; }

        /// <summary>
        /// The extraction mode to use
        /// </summary>
        public ThumbnailExtraction ExtractionMode { get; set; }

        /// <summary>
        /// Gets and sets the course property. 
        /// This property does no have an effect when it is used as 'data in' in the client method.
        /// When the client method runs this property will be filled with some diagnostic information
        /// about the course of the service method.
        /// </summary>
        public GtnpCourse Course { get; set; }


        /// <summary>
        /// Returns the string representation. 
        /// </summary>
        /// <returns>The string representation</returns>
        public override string ToString()
        {
            // Throws NullReferenceException while SourceId is null.
            return SourceId.ToString() + " " + Course.ToString() + ' ' + ExtractionMode.ToString();
        }

    }

}
