/*
 * Describes text recognizers that take a NamedValue context, read text from a file path or a
 * stream asynchronously, and are disposable.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

interface ITextRecognizer : IInitWithContext<NamedValue>, IDisposable
{
    Task<string> RecognizeFileAsync(string path, CancellationToken cancellationToken = default);

    Task<string> RecognizeStreamAsync(Stream stream, CancellationToken cancellationToken = default);
}
