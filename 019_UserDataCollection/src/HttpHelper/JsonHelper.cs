using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UserDataCollection.HttpHelper
{
    /// <summary>
    /// Turns objects into JSON and back with Json.NET, which honours the models' DataContract,
    /// DataMember and Json attributes, and keeps them in UTF-8 files.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// The extension of the files that reports are saved under.
        /// </summary>
        public const string JsonFileNameExtension = ".json";

        /// <summary>
        /// The JSON text of an object; callers may also write it as data.Serialize().
        /// </summary>
        public static string Serialize(this object data)
        {
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// The object that a JSON text describes; throws JsonException when the text isn't valid.
        /// </summary>
        public static T DeSerialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Reads the object that a JSON file holds.
        /// </summary>
        public static T ReadFromFile<T>(string filePath)
        {
            return DeSerialize<T>(File.ReadAllText(filePath, Encoding.UTF8));
        }

        /// <summary>
        /// Writes an object as JSON to a file, replacing the file when it exists.
        /// </summary>
        public static void WriteToFile(object data, string filePath)
        {
            File.WriteAllText(filePath, Serialize(data), new UTF8Encoding(false));
        }
    }
}
