/*
 * Holds a buffer size of 4096 and a false async flag, kept separately for reading and for writing.
 */
namespace VeltaZa.Backend
{
    internal class ReadBufferOptions
    {
        internal const int BufferSize = 4096;
        private const bool UseAsync = false;
    }

    internal class WriteBufferOptions
    {
        internal const int BufferSize = 4096;
        private const bool UseAsync = false;
    }
}
