/*
 * Serializes any object to XML under its runtime type and reads XML back as a type the caller
 * names. The shorter overloads all lead into the stream overload. With no encoding given, UTF-8 is
 * used, and an encoding name is looked up through Encoding.GetEncoding. The MemoryStream results
 * are rewound to the start so they can be read right away.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

internal class XmlSerialization
{
    public static Stream Serialize(object obj, Encoding encoding, Stream stream)
    {
        TextWriter textWriter = null;
        textWriter = new StreamWriter(stream, encoding);
        // The serializer is built from obj.GetType(), so obj must not be null.
        XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
        xmlSerializer.Serialize(textWriter, obj);
        return stream;
    }

    public static MemoryStream Serialize(object obj, Encoding encoding)
    {
        MemoryStream memoryStream = new MemoryStream();
        Serialize(obj, encoding, memoryStream);
        memoryStream.Position = 0L;
        return memoryStream;
    }

    public static MemoryStream Serialize(object obj, string encodingName)
    {
        return Serialize(obj, Encoding.GetEncoding(encodingName));
    }

    public static MemoryStream Serialize(object obj)
    {
        return Serialize(obj, Encoding.UTF8);
    }

    public static object Deserialize(Stream stream, Type type)
    {
        // Reading always starts from the beginning, so the stream must be seekable and its current
        // position is ignored.
        stream.Position = 0L;
        XmlSerializer xmlSerializer = new XmlSerializer(type);
        return xmlSerializer.Deserialize(stream);
    }
}
