// Stand-in for Bots.TestBench.Util.XmlSerializeUtil.
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Bots.TestBench.Util
{
    /// <summary>
    /// Reads and writes objects as XML files.
    /// </summary>
    public static class XmlSerializeUtil
    {
        /// <summary>
        /// Reads a T from the XML file at path.
        /// </summary>
        public static T XmlDeserializeFromFile<T>(string path, Encoding encoding)
        {
            using (StreamReader reader = new StreamReader(path, encoding))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes obj, as its own type, to the XML file at path.
        /// </summary>
        public static void XmlSerializeToFile(object obj, string path, Encoding encoding)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (StreamWriter writer = new StreamWriter(path, false, encoding))
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }
        }
    }
}
