/*
 * Lets XmlSerializer save a string dictionary. WriteXml writes one Item element per pair inside
 * the wrapper element that the serializer opens, and ReadXml consumes that wrapper itself, start
 * to end, filling the dictionary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
    /// <summary>
    /// A string map that XML serialization can save, as &lt;Item Key="..." Value="..." /&gt;
    /// elements.
    /// </summary>
    public class SerializableStringDictionary : Dictionary<string, string>, IXmlSerializable
    {
        public void AddOrUpdate(string key, string value)
        {
            this[key] = value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Read before ReadStartElement: an empty wrapper has no end tag, so ReadEndElement
            // must not run for it.
            var empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (empty)
                return;

            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                // A missing Key is stored under the empty string, a missing Value as null, and a
                // repeated Key keeps its last value.
                this[reader.GetAttribute("Key") ?? string.Empty] = reader.GetAttribute("Value");
                // Moves past the whole Item element, including any children, to the next sibling.
                reader.Skip();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Key", pair.Key);
                writer.WriteAttributeString("Value", pair.Value);
                writer.WriteEndElement();
            }
        }
    }
}
