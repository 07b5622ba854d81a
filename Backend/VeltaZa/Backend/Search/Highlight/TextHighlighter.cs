using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.Search.Highlight;

/// <summary>
/// Marks keywords with <c>&lt;em&gt;</c> (case-insensitive, longest keyword first); the rest of the text is HTML-encoded.
/// </summary>
internal class TextHighlighter : ITextHighlighter
{
    public const string PreTag = "<em>";
    public const string PostTag = "</em>";

    public ValueTask<ITextHighlightScope> HighlightAsync(IKeywordGroup keywordGroup)
    {
        var keywords = keywordGroup?.Keywords.Where(k => k.Length > 0).OrderByDescending(k => k.Length).ToArray() ?? [];
        var regex = keywords.Length == 0
            ? null
            : new Regex(string.Join("|", keywords.Select(Regex.Escape)), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        return ValueTask.FromResult<ITextHighlightScope>(new Scope(regex));
    }

    private sealed class Scope(Regex regex) : ITextHighlightScope
    {
        public ValueTask<string> HighlightAsync(string text)
        {
            if (regex is null || string.IsNullOrEmpty(text))
            {
                return ValueTask.FromResult<string>(null);
            }

            var builder = new StringBuilder();
            var last = 0;
            foreach (Match match in regex.Matches(text))
            {
                builder.Append(WebUtility.HtmlEncode(text[last..match.Index])).Append(PreTag)
                    .Append(WebUtility.HtmlEncode(match.Value)).Append(PostTag);
                last = match.Index + match.Length;
            }

            if (last == 0)
            {
                return ValueTask.FromResult<string>(null);
            }

            builder.Append(WebUtility.HtmlEncode(text[last..]));
            return ValueTask.FromResult(builder.ToString());
        }

        public void Dispose()
        {
        }
    }
}
