/*
 * Generic form of XmlSerialization that builds the serializer from the static type T rather than
 * the object's runtime type, and casts the result of Deserialize back to T. The overloads chain
 * the same way: a name becomes an Encoding, a missing encoding becomes UTF-8, and memory streams
 * come back rewound.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

internal class XmlSerialization<T>
{
    public static Stream Serialize(T obj, Encoding encoding, Stream stream)
    {
        TextWriter textWriter = null;
        textWriter = new StreamWriter(stream, encoding);
        // The serializer is built for T whatever obj's runtime type is.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (T));
        xmlSerializer.Serialize(textWriter, obj);
        return stream;
    }

    public static MemoryStream Serialize(T obj, Encoding encoding)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlSerialization<T>.Serialize(obj, encoding, memoryStream);
        memoryStream.Position = 0L;
        return memoryStream;
    }

    public static MemoryStream Serialize(T obj, string encodingName)
    {
        return XmlSerialization<T>.Serialize(obj, Encoding.GetEncoding(encodingName));
    }

    public static MemoryStream Serialize(T obj)
    {
        return XmlSerialization<T>.Serialize(obj, Encoding.UTF8);
    }

    public static T Deserialize(Stream stream)
    {
        // Like the non-generic version, this rewinds first, so the stream must support seeking.
        stream.Position = 0L;
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (T));
        return (T) xmlSerializer.Deserialize(stream);
    }
}
