/// <summary>
/// Pairs a name with a display label, which falls back to the name when none is given. It converts
/// implicitly to and from plain strings through the name.
/// </summary>
internal class LabeledName
{
	private string name;

	private string label;

	public LabeledName(string name, string? label = null)
	{
		Name = name;
		Label = label ?? name;
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public static implicit operator string(LabeledName value)
	{
		return value.Name;
	}

	public static implicit operator LabeledName(string name)
	{
		return new LabeledName(name);
	}
}
