using System.Text.Json;

/// <summary>
/// JSON text of objects.
/// </summary>
internal static class gh_eval_ac8
{
	public static T eval_a<T>(string json)
	{
		return JsonSerializer.Deserialize<T>(json);
	}

	public static string eval_b<T>(T value)
	{
		return JsonSerializer.Serialize(value);
	}
}
