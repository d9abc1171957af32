using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
    /// <summary>
    /// XML serialization of objects to and from strings.
    /// </summary>
    public static class SerializationUtils
    {
        public static string SaveObjectToString(object value)
        {
            using var writer = new StringWriter();
            new XmlSerializer(value.GetType()).Serialize(writer, value);
            return writer.ToString();
        }

        /// <summary>
        /// Gives default(T) for text that is not a T, unless throwOnError.
        /// </summary>
        public static T LoadObjectFromString<T>(string value, bool throwOnError = false)
        {
            try
            {
                using var reader = new StringReader(value);
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (InvalidOperationException) when (!throwOnError)
            {
                return default;
            }
        }
    }
}
