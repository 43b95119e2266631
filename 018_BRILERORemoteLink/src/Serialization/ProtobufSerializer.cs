/*
 * Converts objects to and from protobuf bytes in two modes. In single mode, one instance is
 * written as one bare message; Serialize<T> and Deserialize<T> belong together. In list mode,
 * objects are written in order as length-prefixed messages whose field numbers are their 1-based
 * positions. Serialize(params) pairs with Deserialize(bytes, types), and the types array must
 * follow the same order. Bytes from one mode are not read by the other, because only list mode
 * carries length prefixes.
 */
using System;
using System.IO;

using ProtoBuf;

namespace BRILERO.RemoteLink.Serialization
{
    /// <summary>
    /// 基于protobuf-net实现的二进制序列化器
    /// http://code.google.com/p/protobuf-net/
    /// </summary>
    public class ProtobufSerializer : ISerializer
    {
        #region ISerializer 成员

        /// <summary>
        ///将元素按顺序序列化成二进制数组
        /// </summary> 
        /// <param name="elements">所有需要序列化的元素队列，有序。</param>        
        /// <returns>byte[]</returns>
        public byte[] Serialize(params object[] elements)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    // Element i gets field number i + 1 and a varint length prefix. For example,
                    // Serialize(a, b) writes a as field 1 and b as field 2.
                    ProtoBuf.Serializer.NonGeneric.SerializeWithLengthPrefix(stream, elements[i], PrefixStyle.Base128, i + 1);
                }

                // Rewinds the stream and copies its whole content into a new array sized to the
                // stream length.
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, bytes.Length);

                return bytes;
            }
        }

        /// <summary>
        /// 将类型为T的实例序列化成二进制数组
        /// </summary>
        /// <typeparam name="T">被序列化的类型</typeparam>
        /// <param name="instance">T类型的一个实例</param>
        /// <returns>byte[]</returns>
        public byte[] Serialize<T>(T instance)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, instance);

                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, bytes.Length);

                return bytes;
            }
        }

        /// <summary>
        /// 将二进制数据按照类型T反序列化成一个类型为T的实例
        /// </summary>
        /// <typeparam name="T">被反序列化的类型</typeparam>
        /// <param name="bytes">二进制数据</param>
        /// <returns>被序列化的实例，类型为T</returns>
        public T Deserialize<T>(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                // Reads the entire stream as a single message with no length prefix.
                T instance = ProtoBuf.Serializer.Deserialize<T>(stream);

                return instance;
            }
        }

        /// <summary>
        /// 将二进制数据按照元素类型指定的顺序和要求反序列化成元素数组
        /// </summary>
        /// <param name="bytes">二进制数据</param>
        /// <param name="elementTypes">反序列化后的元素类型队列，有序。</param>
        /// <returns>object[]</returns>
        public object[] Deserialize(byte[] bytes, Type[] elementTypes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                // 元素数组
                int length = elementTypes.Length;
                object[] elements = new object[length];

                // 逐个反序列化
                for (int i = 0; i < length; i++)
                {

                    // The resolver maps each field number back to a type by position, so field 1
                    // selects elementTypes[0]. If the order differs from the one used when
                    // serializing, each element is read as the wrong type.
                    ProtoBuf.Serializer.NonGeneric.TryDeserializeWithLengthPrefix(stream, PrefixStyle.Base128,
                        field => elementTypes[field - 1], out elements[i]);
                }

                return elements;
            }
        }

        #endregion
    }
}
