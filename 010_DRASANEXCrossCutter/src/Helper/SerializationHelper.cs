namespace DRASANEX.CrossCutter.Helper
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// Turns the messages passed over the socket into bytes and back.
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// Serializes a [Serializable] object with the BinaryFormatter.
        /// </summary>
        public static byte[] Serialize(this object value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes bytes made by <see cref="Serialize"/>.
        /// </summary>
        public static T Deserialize<T>(this byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
