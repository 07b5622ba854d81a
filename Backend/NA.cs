/*
 * Helpers for filling a byte buffer from repeated stream reads and for converting between strings
 * and streams in a chosen encoding. StreamToString rewinds before it reads, and StringToStream
 * rewinds after it writes, so a stream made by one can go straight into the other.
 */
using System.IO;
using System.Text;

internal class StreamHelper
{
    public static void ReadFully(Stream stream, byte[] buffer, int offset, int count)
    {
        int position = offset;
        // count - (position - offset) is the number of bytes still needed: with offset 4 and count
        // 10, a first read of 6 moves position to 10, so the next request asks for 4.
        int read = stream.Read(buffer, position, count - (position - offset));
        position += read;

        while (position < offset + count)
        {
            // A read of zero means the stream has ended; the loop then stops without an error, and
            // the rest of the range keeps its old bytes.
            if (read <= 0)
            {
                break;
            }

            read = stream.Read(buffer, position, count - (position - offset));
            position += read;
        }
    }

    public static void StreamToString(Stream stream, out string text, string encodingName)
    {
        StreamToString(stream, out text, Encoding.GetEncoding(encodingName));
    }

    public static void StreamToString(Stream stream, out string text, Encoding encoding)
    {
        StreamReader streamReader;
        stream.Position = 0L;
        streamReader = new StreamReader(stream, encoding);
        text = streamReader.ReadToEnd();
    }

    public static Stream StringToStream(string text, string encodingName)
    {
        return StringToStream(text, Encoding.GetEncoding(encodingName));
    }

    public static Stream StringToStream(string text, Encoding encoding)
    {
        MemoryStream memoryStream = new MemoryStream();
        StreamWriter streamWriter = new StreamWriter(memoryStream, encoding);
        streamWriter.Write(text);
        // Flush moves the writer's buffered text into memoryStream before the rewind; without it
        // the stream could be empty or hold only part of the text.
        streamWriter.Flush();
        memoryStream.Position = 0L;
        return memoryStream;
    }
}
