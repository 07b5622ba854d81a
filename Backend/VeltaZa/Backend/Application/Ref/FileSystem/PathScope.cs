using System;
using System.Linq;

namespace VeltaZa.Backend.Application.Ref.FileSystem;

/// <summary>The folders a file search is limited to (none: everywhere).</summary>
internal class PathScope
{
    public string[] Directories { get; set; } = [];

    /// <summary>The part of the scope on one volume (its root, e.g. <c>C:\</c>); null when the scope has nothing there.</summary>
    public PathScope? ForVolume(string volumeName)
    {
        var directories = Directories.Where(x => x.StartsWith(volumeName, StringComparison.OrdinalIgnoreCase)).ToArray();
        return directories.Length == 0 ? null : new PathScope { Directories = directories };
    }
}
