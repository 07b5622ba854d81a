/// <summary>
/// String checks of the framework.
/// </summary>
internal static class StringWs
{
    public static bool IsNullOrWhitespace(string value) => string.IsNullOrWhiteSpace(value);
}
