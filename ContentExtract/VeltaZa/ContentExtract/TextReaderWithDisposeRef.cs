/*
 * Presents a StreamReader as a plain TextReader while also owning a second IDisposable, so that
 * whatever the reader depends on stays alive until the reader is closed or disposed. The read,
 * peek and line methods, both sync and async, pass straight to the wrapped reader, as do Equals,
 * GetHashCode and ToString. Close goes through the base TextReader to Dispose(true), which closes
 * the reader first and then disposes the extra object.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.ContentExtract
{
    class TextReaderWithDisposeRef : TextReader
    {
        /// <summary>
        /// Disposed only after the stream reader is closed, so it outlives every read made through
        /// this wrapper.
        /// </summary>
        readonly IDisposable disposableRef;
        readonly StreamReader streamReader;

        /// <summary>
        /// Takes ownership of both arguments: disposing this reader closes streamReader and
        /// disposes disposableRef.
        /// </summary>
        public TextReaderWithDisposeRef(StreamReader streamReader, IDisposable disposableRef)
        {
            this.disposableRef = disposableRef;
            this.streamReader = streamReader;
        }

        /// <summary>
        /// Returns the next character as an int, or -1 once the stream is exhausted.
        /// </summary>
        public override int Read() => streamReader.Read();

        // Note that Close() calls Dispose(bool), and thus depends on a true
        // value being passed in for behavior.
        public override void Close() => base.Close();

        /// <summary>
        /// With disposing false, as on a finalizer path, nothing is touched, since the wrapped
        /// objects may already have been finalized.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                streamReader.Close();
                disposableRef.Dispose();
            }
        }

        public override int Peek() => streamReader.Peek();

        public override int Read(char[] buffer, int index, int count) => streamReader.Read(buffer, index, count);

        public override int Read(Span<char> buffer) => streamReader.Read(buffer);

        public override Task<int> ReadAsync(char[] buffer, int index, int count) => streamReader.ReadAsync(buffer, index, count);

        public override ValueTask<int> ReadAsync(Memory<char> buffer, CancellationToken cancellationToken = default) => streamReader.ReadAsync(buffer, cancellationToken);

        public override int ReadBlock(char[] buffer, int index, int count) => streamReader.ReadBlock(buffer, index, count);

        public override int ReadBlock(Span<char> buffer) => streamReader.ReadBlock(buffer);

        public override Task<int> ReadBlockAsync(char[] buffer, int index, int count) => streamReader.ReadBlockAsync(buffer, index, count);

        public override ValueTask<int> ReadBlockAsync(Memory<char> buffer, CancellationToken cancellationToken = default) => streamReader.ReadBlockAsync(buffer, cancellationToken);

        public override string ReadLine() => streamReader.ReadLine();

        /// <summary>
        /// Completes with null at end of stream, which is why the result type is nullable.
        /// </summary>
        public override Task<string?> ReadLineAsync() => streamReader.ReadLineAsync();

        public override ValueTask<string?> ReadLineAsync(CancellationToken cancellationToken) => streamReader.ReadLineAsync(cancellationToken);

        public override string ReadToEnd() => streamReader.ReadToEnd();

        public override Task<string> ReadToEndAsync() => streamReader.ReadToEndAsync();

        public override Task<string> ReadToEndAsync(CancellationToken cancellationToken) => streamReader.ReadToEndAsync(cancellationToken);

        public override object InitializeLifetimeService() => streamReader.InitializeLifetimeService();

        public override bool Equals(object? obj) => streamReader.Equals(obj);

        public override int GetHashCode() => streamReader.GetHashCode();

        public override string ToString() => streamReader.ToString();
    }
}
