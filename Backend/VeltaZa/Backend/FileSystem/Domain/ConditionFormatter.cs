using System.Text.Json;

namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// A condition as the expression of a filter rule: the JSON that the filter rule store (FileSystemFilterStore) reads back.
/// </summary>
internal static class ConditionFormatter
{
    public static string Format(RangeCondition condition) => JsonSerializer.Serialize(condition);
}
