/*
 * Holds a field name and its sort direction as a mutable pair, with no validation.
 */
using VeltaZa.FileSystem.SearchEngine.Query;

internal class SortField
{
	private string name;

	private SortDirection direction;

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

	public SortDirection Direction
	{
		get
		{
			return direction;
		}
		set
		{
			direction = value;
		}
	}
}
