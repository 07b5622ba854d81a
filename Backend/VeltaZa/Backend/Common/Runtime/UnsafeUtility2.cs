/*
 * Copies an unmanaged value's raw in-memory bytes into a byte array; both public overloads size
 * the copy with sizeof(T) and share one private copier.
 */
using Priravio.Diagnostics;

using System;
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend.Common.Runtime
{
    public class UnsafeUtility2
    {
        public static unsafe byte[] CopyToBytes<T>(T value) where T : unmanaged
        {
            var size = sizeof(T);
            var bytes = new byte[size];

            return CopyToBytes(value, bytes, size);
        }

        public static unsafe byte[] CopyToBytes<T>(T value, byte[] bytes) where T : unmanaged
        {
            var size = sizeof(T);
            return CopyToBytes(value, bytes, size);
        }

        private static unsafe byte[] CopyToBytes<T>(T value, byte[] bytes, int size) where T : unmanaged
        {
            Assertion.Assert(bytes.Length >= size);

            void* p = Unsafe.AsPointer(ref value);

            fixed (byte* b = bytes)
            {
                // Copies exactly size bytes, so an int written into an 8-byte array fills bytes 0
                // to 3 and leaves bytes 4 to 7 unchanged.
                Buffer.MemoryCopy(p, b, size, size);
            }

            return bytes;
        }
    }
}
