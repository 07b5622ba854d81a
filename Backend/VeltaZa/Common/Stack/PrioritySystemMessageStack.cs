/*
 * Defines a root string with an array of message entries; each entry keeps its text, its cascading
 * value and a normalized copy computed at construction.
 */
namespace VeltaZa.Common.Stack;
[System.Diagnostics.DebuggerDisplay("Text = {Text}")]
internal readonly struct PrioritySystemMessageEntry
{
    public PrioritySystemMessageEntry(string text, CascadingString value)
    {
        Text = text;
        Value = value;
        // Normalization runs once here, so readers of NormalizedValue never recompute it.
        NormalizedValue = CascadingStringNormalizer.Normalize(value);
    }

    public readonly string Text;

    public readonly CascadingString Value;

    public readonly CascadingString NormalizedValue;
}

[System.Diagnostics.DebuggerDisplay("Root = {Root}")]
internal class PrioritySystemMessageStack
{
    public PrioritySystemMessageStack(string root, PrioritySystemMessageEntry[] items)
    {
        Root = root;
        Items = items;
    }

    public string Root { get; set; }

    public PrioritySystemMessageEntry[] Items { get; set; }

    public bool IsValid()
    {
        // Only the root is checked: a null or empty Items array still counts as valid.
        var root = Root;
        if (root != null)
        {
            return root.Length > 0;
        }

        return false;
    }
}
