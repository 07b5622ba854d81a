using System.Collections.Generic;

internal partial class VolumeIndexNodeResolver
{
    /// <summary>The full path of a node: the volume, then the names of its ancestors and its own.</summary>
    public string GetFullPath(in VolumeIndexNode entry)
    {
        var names = new List<string> { new string(entry.GetNameSpan()) };
        for (var parent = GetParent(in entry); !parent.IsEmpty(); parent = GetParent(in parent))
        {
            names.Insert(0, new string(parent.GetNameSpan()));
        }
        return _volumeName.TrimEnd('\\') + "\\" + string.Join('\\', names);
    }
}
