/*
 * Helpers that treat a null or negative count as absent, plus the constant Top.
 */
namespace VeltaZa.Backend.SearchEngine.Index;

internal static class SearchResultSetImplConstants
{
    public static bool IsNullOrNegative(int? num)
    {
        return !IsNonNegative(num);
    }

    public static bool IsNonNegative(int? num)
    {
        // The lifted comparison null >= 0 is false, so null is never non-negative.
        return num >= 0;
    }

    public const int Top = -1;
}
