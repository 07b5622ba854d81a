/*
 * Adapts any sequence of file infos into directory contents, handing enumeration straight to the
 * wrapped sequence each time.
 */
using System.Collections;

using Microsoft.Extensions.FileProviders;

internal class EnumerableDirectoryContents(IEnumerable<IFileInfo> wrapped) : IDirectoryContents
{
    public IEnumerator<IFileInfo> GetEnumerator() => wrapped.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)wrapped).GetEnumerator();

    /// <summary>
    /// Reports existing even when the wrapped sequence is empty.
    /// </summary>
    public bool Exists => true;
}
