using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
    /// <summary>
    /// XML serialization of objects to and from strings.
    /// </summary>
    public static class SerializationUtils
    {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// One serializer per type, built from the type itself: a pre-generated serializer
        /// assembly that a type names is not looked for, since none ships with the program.
        /// </summary>
        public static XmlSerializer GetSerializer(Type type)
        {
            return Serializers.GetOrAdd(type, t => new XmlSerializer(t, null, Type.EmptyTypes, null, null));
        }

        public static string SaveObjectToString(object value)
        {
            using var writer = new StringWriter();
            GetSerializer(value.GetType()).Serialize(writer, value);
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
                return (T)GetSerializer(typeof(T)).Deserialize(reader);
            }
            catch (InvalidOperationException) when (!throwOnError)
            {
                return default;
            }
        }
    }
}
