using System.IO;
using System.Xml.Serialization;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// XML serialisation helpers.
    /// </summary>
    public static class SerializeHelper
    {
        /// <summary>
        /// Reads an object from XML text with XmlSerializer.
        /// </summary>
        public static T XmlDeserialize<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
