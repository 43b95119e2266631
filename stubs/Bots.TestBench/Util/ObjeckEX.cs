// Stand-in for Bots.TestBench.Util.ObjeckEX.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Bots.TestBench.Util
{
    /// <summary>
    /// Object helpers.
    /// </summary>
    public static class ObjeckEX
    {
        /// <summary>
        /// A deep copy of a serializable object, of its own runtime type.
        /// </summary>
        public static T Clone<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
