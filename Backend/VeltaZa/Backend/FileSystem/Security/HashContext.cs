/*
 * Wraps an IncrementalHash so data can be hashed piece by piece before the digest is read. When
 * built with a buffer size, it rents a pooled array of that size plus 512 KiB, and Append feeds
 * large inputs to the hash in chunks of that combined length. Dispose releases the hash and
 * returns the rented array.
 */
using System.Buffers;
using System.Security.Cryptography;
using HashAlgorithm = System.Security.Cryptography.IncrementalHash;

namespace VeltaZa.Backend.FileSystem.Security;

public ref struct HashContext
{
    /// <summary>
    /// 512 KiB (524288 bytes), added to bufferSize to set the rental size and the chunk length.
    /// </summary>
    private const int RESERVED_LENGTH = 1024 * 512;

    private readonly HashAlgorithm algorithm;
    private readonly int bufferSize;
    private byte[] buffer;

    public HashContext(HashAlgorithm algorithm)
    {
        this.algorithm = algorithm;
        // A size of 0 turns off chunking and keeps Dispose from returning the empty array to the
        // pool.
        bufferSize = 0;
        buffer = [];
    }

    public HashContext(HashAlgorithm algorithm, int bufferSize)
    {
        this.algorithm = algorithm;
        this.bufferSize = bufferSize;
        buffer = ArrayPool<byte>.Shared.Rent(bufferSize + RESERVED_LENGTH);
    }

    public void Append(ReadOnlySpan<byte> data)
    {
        if (bufferSize > 0)
        {
            if (data.Length > bufferSize)
            {
                var maxLength = bufferSize + RESERVED_LENGTH;
                var offset = 0;
                // Example: bufferSize 1 MiB gives maxLength 1.5 MiB. A 4 MiB span goes in as two
                // 1.5 MiB chunks, and the line after the loop appends the remaining 1 MiB.
                while (data.Length > maxLength)
                {
                    unsafe
                    {
                        fixed (byte* h = data)
                            algorithm.AppendData(new ReadOnlySpan<byte>(h + offset, maxLength));
                    }
                    data = data[maxLength..];
                }
            }
        }

        algorithm.AppendData(data);
    }

    public byte[] Finalize()
    {
        return algorithm.GetHashAndReset();
    }

    public void TryFinalize(Span<byte> destination, out int length)
    {
        // Throws instead of returning false when the destination is too small.
        var success = algorithm.TryGetHashAndReset(destination, out length);
        if (!success)
            throw new ApplicationException("无法获取哈希值：");
    }

    public void Dispose()
    {
        algorithm.Dispose();
        if (bufferSize > 0)
            ArrayPool<byte>.Shared.Return(buffer);
    }
}
