using System;

namespace VeltaZa.Clients;

/// <summary>
/// Names the user-portal operation an API method calls (used in the request log).
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
sealed class OperationNameAttribute : Attribute
{
	public OperationNameAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}
