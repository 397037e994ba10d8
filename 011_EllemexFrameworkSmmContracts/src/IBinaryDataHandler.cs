using Ellemex.Framework.SmmContracts.Com;


namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Allows to serialize and deserialize images or large data
    /// from IPropertyContainers / metadata objects
    /// </summary>
    public interface IBinaryDataHandler
    {
        /// <summary>
        /// Serializes the given data into the property container
        /// </summary>
        /// <param name="data">The data to be serialized</param>
        /// <param name="key">The images property to write the image to</param>
        /// <param name="suffix">File suffix in ext2</param>
        /// <returns>Opaque serialized image data</returns>
        byte[] SerializeBytesInProperty(byte[] data, IPropertyKey key,
            string suffix);

        /// <summary>
        /// Deserializes the metadata object's image data property and returns it
        /// </summary>
        /// <param name="data">The serialized image</param>
        /// <param name="key">The images property</param>
        /// <returns>The current image in ext2</returns>
        byte[] DeserializeBytesInProperty(byte[] data, IPropertyKey key);

        /// <summary>
        /// Checks whether a given property key refers to properties which contain serialized images or large data
        /// </summary>
        /// <param name="key">The key to the property being checked</param>
        /// <returns>True if the key represents binary data, false otherwise</returns>
        bool IsPropertyPath(IPropertyKey key);
    }
}
