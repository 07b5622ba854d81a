#nullable enable

/// <summary>
/// A node of the volume index: its record in the main file and its name in the name file.
/// </summary>
internal readonly unsafe struct VolumeIndexNode
{
    public readonly MainBlockRecord* a;

    public readonly char* b;

    public VolumeIndexNode(MainBlockRecord* node, in char* name)
    {
        a = node;
        b = name;
    }

    /// <summary>No node (the default value).</summary>
    public bool IsEmpty() => a == null;

    /// <summary>The node's name.</summary>
    public System.ReadOnlySpan<char> GetNameSpan() => new System.ReadOnlySpan<char>(b, a->NameLength);

    /// <summary>The node's name as a string.</summary>
    public string GetName() => new string(GetNameSpan());
}
