/// <summary>
/// Immutable status entry holding a message level, an optional name, text and attached object, and
/// a flag visible only inside the assembly. Every field is assigned once in the constructor, and
/// every accessor is readonly, so copies never diverge.
/// </summary>
internal struct StatusItem
{
    private readonly string name;

    private readonly TaskMessageLevel kind;

    private readonly string text;

    private readonly object value;

    private readonly bool isInternal;

    public readonly string Name
    {
        get
        {
            return name;
        }
    }

    public readonly TaskMessageLevel Kind
    {
        get
        {
            return kind;
        }
    }

    public readonly string Text
    {
        get
        {
            return text;
        }
    }

    public readonly object Value
    {
        get
        {
            return value;
        }
    }

    internal readonly bool IsInternal
    {
        get
        {
            return isInternal;
        }
    }

    /// <summary>
    /// Only kind is required; name, text and value default to null, and isInternal defaults to
    /// false.
    /// </summary>
    public StatusItem(in TaskMessageLevel kind, string name = null, string text = null, object value = null, bool isInternal = false)
    {
        this.name = name;
        this.kind = kind;
        this.text = text;
        this.value = value;
        this.isInternal = isInternal;
    }
}
