/*
 * Extension helpers that turn a stream's contents into a byte array, synchronously or
 * asynchronously, and copy one stream into another.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio
{
	internal static class StreamBytesExtensions
	{
		public static byte[] ToByteArray(this MemoryStream stream)
		{
			return stream.ToArray();
		}
		public static byte[] ToByteArray(this Stream stream)
		{
			MemoryStream memoryStream = stream as MemoryStream;
			if (memoryStream != null)
			{
				// MemoryStream.ToArray returns the whole buffer whatever its Position, while other
				// streams are copied only from their current position to the end.
				return memoryStream.ToArray();
			}
			memoryStream = new MemoryStream();
			using (memoryStream)
			{
				stream.CopyTo(memoryStream);
				byte[] result;
				result = memoryStream.ToArray();
				return result;
			}
		}
		public static async Task<byte[]> ToByteArrayAsync(this Stream stream, CancellationToken cancellationToken = default)
		{
			MemoryStream memoryStream = stream as MemoryStream;
			if (memoryStream != null)
			{
				// This shortcut finishes synchronously and never reads the stream.
				return memoryStream.ToArray();
			}
			using (MemoryStream buffer = new MemoryStream())
			{
				await stream.CopyToAsync(buffer, cancellationToken);
				return buffer.ToArray();
			}
		}
		public static Task CopyToBufferedAsync(this Stream source, Stream destination, CancellationToken cancellationToken)
		{
			// 81920 bytes is the buffer size CopyToAsync uses by default.
			return source.CopyToAsync(destination, 81920, cancellationToken);
		}
	}
}
