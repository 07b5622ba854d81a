using System;

namespace Priravio.Ddd.Domain;

internal sealed class GuidGenerator
{
	/// <summary>
	/// Each call returns a new random GUID from Guid.NewGuid.
	/// </summary>
	public static Guid NewId()
	{
		return Guid.NewGuid();
	}
}
