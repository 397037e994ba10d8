using System.Linq;

namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    /// <summary>
    /// A base class for all face recognition media object ids
    /// </summary>
    public class FaceRecognitionId : MediaObjectId
    {
        /// <summary>
        /// The base parameterless constructor runs, so the null and colon checks of MediaObjectId
        /// are skipped. A null name throws NullReferenceException at Contains. System.Linq supplies
        /// Contains(char) here.
        /// </summary>
        internal FaceRecognitionId(MediaObjectIdType idType, string name)
        {
            // A name with a colon is parsed as a full "folder:base" id, and its folder part
            // replaces idType. For example, a PersonId built from "5:x" gets FolderId 5, so
            // IsPerson depends on that number.
            if (name.Contains(':'))
            {
                SetId(name);
            }
            else
            {
                // The parameterless subclasses pass an empty name, giving an id with an empty
                // BaseName.
                this.FolderId = (int)idType;
                this.BaseName = name;
            }
        }

        /// <summary>
        /// Checks whether this one is a Person id
        /// </summary>
        /// <returns>true if it is of type person</returns>
        public bool IsPerson()
        {
            // The type checks read only FolderId, so the subclass an id was built as does not
            // matter.
            return this.FolderId == (int) MediaObjectIdType.Person;
        }

        /// <summary>
        /// Checks whether this one is a Face id
        /// </summary>
        /// <returns>true if it is of type face</returns>
        public bool IsFace()
        {
            return this.FolderId == (int)MediaObjectIdType.Face;
        }

        /// <summary>
        /// Returns true, if this id is a group tag.
        /// </summary>
        /// <returns>true if it is of type group</returns>
        public bool IsPersonGroup()
        {
            return this.FolderId == (int)MediaObjectIdType.Group;
        }
    }

    /// <summary>
    /// An id for Face objects
    /// </summary>
    public class FaceId : FaceRecognitionId
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public FaceId() : base(MediaObjectIdType.Face, "") { }
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="name">The face's unique name</param>
        public FaceId(string name) : base(MediaObjectIdType.Face, name) { }
    }


    /// <summary>
    /// An id for Person objects
    /// </summary>
    public class PersonId : FaceRecognitionId
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public PersonId() : base(MediaObjectIdType.Person, "") { }
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="name">The person's unique name</param>
        public PersonId(string name) : base(MediaObjectIdType.Person, name) { }
    }

    /// <summary>
    /// An id for PersonGroup objects
    /// </summary>
    public class PersonGroupId : FaceRecognitionId
    {
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public PersonGroupId() : base(MediaObjectIdType.Group, "") { }
        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="name">The group's unique name</param>
        public PersonGroupId(string name) : base(MediaObjectIdType.Group, name) { }
    }
}
