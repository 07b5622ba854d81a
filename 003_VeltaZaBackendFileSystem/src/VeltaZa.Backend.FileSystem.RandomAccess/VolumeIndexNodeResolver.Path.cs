using System.Collections.Generic;

internal partial class VolumeIndexNodeResolver
{
    /// <summary>The full path of a node: the volume, then the names of its ancestors and its own.</summary>
    public string eval_a(in VolumeIndexNode entry)
    {
        var names = new List<string> { new string(entry.eval_b()) };
        for (var parent = eval_b(in entry); !parent.eval_c(); parent = eval_b(in parent))
        {
            names.Insert(0, new string(parent.eval_b()));
        }
        return _volumeName.TrimEnd('\\') + "\\" + string.Join('\\', names);
    }
}
