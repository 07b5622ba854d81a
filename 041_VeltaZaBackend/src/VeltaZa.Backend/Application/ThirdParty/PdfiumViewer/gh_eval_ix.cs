internal class SortField
{
	private string name;

	private gh_eval_iw direction;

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

	public gh_eval_iw Direction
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
