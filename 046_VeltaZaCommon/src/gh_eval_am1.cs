using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

interface ITextRecognizer : gh_eval_bgt<NamedValue>, IDisposable
{
    Task<string> RecognizeFileAsync(string path, CancellationToken cancellationToken = default);

    Task<string> RecognizeStreamAsync(Stream stream, CancellationToken cancellationToken = default);
}
