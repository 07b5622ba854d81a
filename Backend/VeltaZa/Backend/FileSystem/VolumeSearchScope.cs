using System;
using System.Threading;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The scope of a volume search: the search stops once the scope is disposed.
/// </summary>
internal sealed class VolumeSearchScope : IDisposable
{
    private readonly CancellationTokenSource _cancellation = new();

    public CancellationToken CancellationToken => _cancellation.Token;

    public void Dispose() => _cancellation.Cancel();
}
