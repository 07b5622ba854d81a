/*
 * Rents a pooled char buffer sized from a file's length; disposing the returned PooledArray gives
 * the buffer back to the shared pool.
 */
using System;
using System.IO;

namespace VeltaZa.Backend.IndexService.LuceneLib.SearchWrapper {
    /// <summary>
    /// 按文件大小 租用 字符缓冲
    /// </summary>
    internal class FileTextBuffer : IDisposable {

        public static readonly FileTextBuffer Instance = new FileTextBuffer();

        public FileTextBuffer() {
        }

        public PooledArray<char> RentBuffer(FileInfo file) {
            // The size is capped before the int cast, so a 2 MB file asks for 500000 chars, and
            // Rent may return a longer array.
            return new PooledArray<char>((int)Math.Min(500000L, file.Length));
        }

        public void Dispose() {
        }
    }
}
