/*
 * Holds three LineMatchFrame values and a lazily resolved full path for the current
 * VolumeIndexNode. SetEntry installs an entry, clears the cached path and resets each frame;
 * GetFullPath then asks the resolver once and reuses that path until the next SetEntry.
 */
using System;
using System.Runtime.CompilerServices;

internal class NodeScoringContext
{
    private readonly VolumeIndexNodeResolver _resolver;

    public LineMatchFrame First;

    public LineMatchFrame eval_c;

    public LineMatchFrame eval_d;

    private string _fullPath;

    private VolumeIndexNode _entry;

    [NonSerialized]
    private string _cachedText;

    public NodeScoringContext(VolumeIndexNodeResolver resolver, LineMatchFrame first, LineMatchFrame second, LineMatchFrame third)
    {
        _resolver = resolver;
        First = first;
        eval_c = second;
        eval_d = third;
    }

    public string GetFullPath()
    {
        // A null cache means the path for the current entry has not been resolved yet.
        string path = _fullPath;
        if (path == null)
        {
            _fullPath = path = _resolver.GetFullPath(in _entry);
        }
        return path;
    }

    public void SetEntry(VolumeIndexNode entry)
    {
        _entry = entry;
        _fullPath = null;
        Reset(ref First);
        Reset(ref eval_c);
        Reset(ref eval_d);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Reset(ref LineMatchFrame cursor)
    {
        cursor.Clear();
    }
}
