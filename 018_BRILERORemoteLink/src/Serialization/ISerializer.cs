namespace BRILERO.RemoteLink.Serialization
{
    /// <summary>
    /// Interface for serializing and deserializing *.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serializes objects including serialization info into the ByteArray.
        /// </summary>
        /// <param name="elements">The objects to serialize.</param>
        /// <returns>The Byte array.</returns>
        byte[] Serialize(params object[] elements);

        /// <summary>
        /// Serializes an object into the ByteArray.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <returns>The Byte array.</returns>
        byte[] Serialize<T>(T instance);

        /// <summary>
        /// Deserialize the Byte Array into an instance.
        /// </summary>
        /// <typeparam name="T">The type of the instance.</typeparam>
        /// <param name="bytes">The Byte Array.</param>
        /// <returns>The deserialized instance of type T.</returns>
        T Deserialize<T>(byte[] bytes);

        /// <summary>
        /// Deserializes a Byte Array into an array of objects.
        /// </summary>
        /// <param name="bytes">The Byte Array.</param>
        /// <param name="elementTypes">The types of the objects to deserialize.</param>
        /// <returns>The deserialized array of objects.</returns>
        object[] Deserialize(byte[] bytes, System.Type[] elementTypes);
    }
}
