using System;
using System.IO;
using System.Text;
using System.Xml;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// XML serialization of the program's objects to and from files, bytes and strings.
    /// </summary>
    public static class SerializationManager
    {
        /// <summary>
        /// Set from the options when they load.
        /// </summary>
        public static bool UseConnectionLoaderManager { get; set; }

        public static void SaveObjectToFile(string fileName, object value)
        {
            File.WriteAllBytes(fileName, SaveObjectToBytes(value));
        }

        public static object LoadObjectFromFile(string fileName, Type type)
        {
            return LoadObjectFromBytes(FileUtils.ReadAllBytes(fileName), type);
        }

        /// <summary>
        /// A file that holds no object gives a new one.
        /// </summary>
        public static T LoadObjectFromFileNotNull<T>(string fileName) where T : new()
        {
            return (T)LoadObjectFromFile(fileName, typeof(T)) ?? new T();
        }

        public static byte[] SaveObjectToBytes(object value)
        {
            using var memory = new MemoryStream();
            using (var writer = XmlWriter.Create(memory, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
            {
                SerializationUtils.GetSerializer(value.GetType()).Serialize(writer, value);
            }

            return memory.ToArray();
        }

        public static object LoadObjectFromBytes(byte[] data, Type type)
        {
            using var memory = new MemoryStream(data);
            return SerializationUtils.GetSerializer(type).Deserialize(memory);
        }

        public static string SaveObjectToString(object value)
        {
            return SerializationUtils.SaveObjectToString(value);
        }

        /// <summary>
        /// Gives null for text that is not a T.
        /// </summary>
        public static T LoadObjectFromString<T>(string value)
        {
            return SerializationUtils.LoadObjectFromString<T>(value);
        }
    }
}
