/*
 * Copies a stream's content into a byte array or another stream. Seekable streams are first
 * rewound to position 0, so the whole content is copied whatever was already read. Non-seekable
 * streams copy from their current position.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Exceptionless.Core.Extensions;

internal static class StreamExtensions
{
    public static byte[] ToArray(this Stream input)
    {
        byte[] result;
        using (var ms = new MemoryStream())
        {
            if (input.CanSeek)
                input.Position = 0;

            input.CopyTo(ms);
            // Reads the bytes before the using block disposes the MemoryStream.
            result = ms.ToArray();
        }

        return result;
    }

    public static async Task<byte[]> ToArrayAsync(this Stream input, CancellationToken cancellationToken = default)
    {
        byte[] result;
        using (var ms = new MemoryStream())
        {
            if (input.CanSeek)
                input.Position = 0;

            await input.CopyToAsync(ms, cancellationToken).ConfigureAwait(false);
            result = ms.ToArray();
        }

        return result;
    }

    public static Task CopyToAsync(this Stream source, Stream destination, CancellationToken cancellationToken)
    {
        if (source.CanSeek)
            source.Position = 0;
        // 81920 is the buffer size in bytes for each copy step.
        return source.CopyToAsync(destination, 81920, cancellationToken);
    }
}
