using System;

/// <summary>
/// Attribute holding a name through get and set methods; the name is null until SetName is called.
/// </summary>
internal class TaskNameAttribute : Attribute
{
	private string _name;

	public string GetName()
	{
		return _name;
	}

	public void SetName(string name)
	{
		_name = name;
	}
}
