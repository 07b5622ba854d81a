using System.Text.RegularExpressions;

internal static class gh_eval_bf
{
    private static readonly Regex TagPattern;

    private static string BlankOutTags(string text)
    {
        return TagPattern.Replace(text, match => new string(' ', match.Value.Length));
    }

    static gh_eval_bf()
    {
        TagPattern = new Regex("<.*?>", RegexOptions.Compiled);
    }
}
