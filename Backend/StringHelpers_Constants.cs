internal static class StringHelpers_Constants
{
    public const string ApostropheUnicode                  = "’";
    public const string ArabicChar_Ba                      = "ب";
    public const string EmptyString                        = "";
    public const string LineSeparator                      = "• ";
}
