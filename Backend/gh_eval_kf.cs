/*
 * Path-specific pattern query flagged ParsedQuery; both constructors only defer to PatternQuery,
 * with rewrite defaulting to Default.
 */
#nullable enable

[ParsedQuery]
internal class PathPatternQuery : PatternQuery {
    public PathPatternQuery() {
    }

    public PathPatternQuery(string pattern, string[] terms, PatternParseContext pattern_parsing_context, PatternRewrite operation_rewrite = PatternRewrite.Default) : base(pattern, terms, pattern_parsing_context, operation_rewrite) {
    }
}
