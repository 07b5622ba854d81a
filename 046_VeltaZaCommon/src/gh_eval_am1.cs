using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

interface ITextRecognizer : gh_eval_bgt<gh_eval_anb>, IDisposable
{
    Task<string> RecognizeFileAsync(string path, CancellationToken cancellationToken = default);

    Task<string> RecognizeStreamAsync(Stream stream, CancellationToken cancellationToken = default);
}
