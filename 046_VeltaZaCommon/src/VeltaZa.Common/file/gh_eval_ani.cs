static class StringExtensions
{
    public static string AsIs(this string value)
    {
        return value;
    }
}
