using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers for the services of a startup phase.
/// </summary>
internal static class StartupPhaseHelper
{
	/// <summary>
	/// Takes the services of a phase once, reporting their count and then each service with its index.
	/// </summary>
	public static IEnumerable<T> EnumeratePhaseServices<T>(IEnumerable<T> services, Action<int> onCount, Action<int, T> onService)
	{
		var list = services?.ToList() ?? new List<T>();
		onCount?.Invoke(list.Count);
		if (onService != null)
		{
			for (var i = 0; i < list.Count; i++)
			{
				onService(i, list[i]);
			}
		}
		return list;
	}
}
