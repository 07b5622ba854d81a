/*
 * Turns a text query into a string predicate by translating its tokens into C# lambda source and
 * compiling that source with Roslyn scripting. Translate walks the parsed tokens once and writes a
 * boolean expression over the lambda parameter p1 through a shared code builder, which records a
 * block for each token's output. Adjacent terms are joined with &&, while an opening parenthesis
 * that follows earlier output is joined with ||. Regex terms are stored as parameters rather than
 * written inline, which switches the lambda to a two-argument form that CompileAsync later closes
 * over.
 */
using System.Text;
using Antlr4.Runtime;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using VeltaZa.Backend.Analysis.Syntax;
using VeltaZa.QueryLanguage;
using CodeBuilderContext = VeltaZa.QueryLanguage.CodeBuilder;
using QueryTranslation = VeltaZa.QueryLanguage.CodeUnit;
using QueryCodeWriter = VeltaZa.QueryLanguage.ScriptHelper;
using QueryParameter = VeltaZa.QueryLanguage.LabeledValue;
using QueryRegex = VeltaZa.QueryLanguage.WildcardPattern;
using QuotedText = TokenExtensions;

namespace VeltaZa.Backend.Queries;

internal class QueryPredicateCompiler
{
    /// <summary>
    /// Token type numbers compared against IToken.Type in the switch below; they have to agree with
    /// the numbers the query lexer assigns, or tokens fall through to the default case.
    /// </summary>
    private const int OpenParenToken = 1;
    private const int CloseParenToken = 2;
    private const int PhraseModifierToken = 13;
    private const int AndToken = 17;
    private const int OrToken = 18;
    private const int NotToken = 19;
    private const int WhitespaceToken = 20;
    private const int WordToken = 23;
    private const int RegexToken = 24;
    private const int QuotedToken = 25;
    private const int TermToken = 26;

    /// <summary>
    /// An invalid query gives a completed task holding null here, whereas Translate(ParsedQuery)
    /// throws for the same input.
    /// </summary>
    public static Task<LabeledValue<Func<string, bool>>?> CompileAsync(string query, QueryCompileOptions options)
    {
        var parsed = new ParsedQuery(query);
        if (!CanTranslate(parsed))
            return Task.FromResult<LabeledValue<Func<string, bool>>?>(null);

        return CompileAsync(parsed, options);
    }

    public static async Task<LabeledValue<Func<string, bool>>?> CompileAsync(ParsedQuery query, QueryCompileOptions options)
    {
        var translation = Translate(query, options);
        // A null translation results from a query that produced no output blocks, for example one
        // made only of stop words.
        if (translation?.Name is null)
            return null;

        try
        {
            var parameters = translation.Writer.Symbols;
            if (parameters is { Count: > 0 })
            {
                // With parameters present, the source has the form (string p1, object[]
                // parameters); values is built in symbol order, so parameters[i] in the code reads
                // the i-th symbol's value and callers still get a one-argument function.
                var predicate = await CSharpScript.EvaluateAsync<Func<string, object[], bool>>(translation.Name);
                var values = translation.Writer.Symbols.Select(p => p.Value).ToArray();
                return new LabeledValue<Func<string, bool>>(text => predicate(text, values),
                    translation.Name, translation.Text);
            }

            var compiled = await CSharpScript.EvaluateAsync<Func<string, bool>>(translation.Name);
            return new LabeledValue<Func<string, bool>>(compiled, translation.Name, translation.Text);
        }
        catch (CompilationErrorException ex)
        {
            // Compiler diagnostics are rethrown as an error built from the translation, whose
            // blocks tie output ranges back to query tokens.
            throw QueryCodeWriter.CreateError(translation, ex);
        }
    }

    public static QueryTranslation? Translate(string query, QueryCompileOptions options)
    {
        var parsed = new ParsedQuery(query);
        if (!CanTranslate(parsed))
            return null;

        return Translate(parsed, options);
    }

    /// <summary>
    /// Unlike the string overload, an invalid query here is an argument error rather than a null
    /// result.
    /// </summary>
    public static QueryTranslation? Translate(ParsedQuery query, QueryCompileOptions options)
    {
        if (!CanTranslate(query))
            throw new ArgumentException("query not valid", "query");

        var tokens = query.GetTokens();
        var code = new StringBuilder(query.Text.Length);
        var context = new CodeBuilderContext(code);
        IToken? previous = null;

        // The last token in the list is never visited.
        for (var index = 0; index < tokens.Count - 1; index++)
        {
            var afterOperator = previous is not null && previous.Type is AndToken or OrToken or NotToken; // no " && " after "!"
            var afterOpenParen = previous is not null && previous.Type == OpenParenToken;
            // Computed before the hidden-channel check, but hidden tokens then skip everything,
            // including the update of previous.
            var needsAnd = index > 0 && context.Blocks.Count > 0 && !afterOperator && !afterOpenParen;

            var token = tokens[index];
            if (token.Channel == TokenConstants.HiddenChannel)
                continue;

            var isStopWord = StopWords.IsStopWord(token.Text);
            var text = token.Text;
            var type = token.Type;

            switch (type)
            {
                case OpenParenToken:
                    using (BeginToken(context, token))
                    {
                        var joinWithOr = context.Blocks.Count > 1 && !afterOperator && !afterOpenParen; // the '(' block itself is the last one
                        // For "a (b c)", "a" already has a block, so the group is emitted as "||
                        // (" and the result reads a || (b && c); after AND or another "(" only "("
                        // is written.
                        AppendOperator(context, token, joinWithOr ? " || (" : "(");
                    }
                    break;

                case CloseParenToken:
                    using (BeginToken(context, token))
                        AppendOperator(context, token, ") ");
                    break;

                // A phrase modifier directly after a quoted token emits nothing, yet it still
                // becomes previous at the end of the loop body.
                case PhraseModifierToken when previous?.Type == QuotedToken:
                    break;

                case AndToken:
                    // A leading operator, a second operator in a row, or one right after "(" is
                    // dropped; "a AND OR b" keeps only the &&, and OR still becomes previous, so b
                    // gets no extra join.
                    if (context.Blocks.Count > 0 && !afterOperator && !afterOpenParen)
                    {
                        using (BeginToken(context, token))
                            AppendOperator(context, token, " && ");
                    }
                    break;

                case OrToken:
                    if (context.Blocks.Count > 0 && !afterOperator && !afterOpenParen)
                    {
                        using (BeginToken(context, token))
                            AppendOperator(context, token, " || ");
                    }
                    break;

                case NotToken:
                    using (BeginToken(context, token))
                    {
                        if (needsAnd) // "a NOT b" is "a && !b", as the other terms join
                            AppendOperator(context, token, " && ");

                        AppendOperator(context, token, "!");
                    }
                    break;

                case WhitespaceToken:
                    break;

                case WordToken:
                    // Using continue instead of break also leaves previous unchanged, so in "a AND
                    // the b" the AND is still previous when b arrives and no second && is added.
                    if (isStopWord)
                        continue;

                    using (BeginToken(context, token))
                    {
                        if (needsAnd)
                            AppendOperator(context, token, " && ");

                        IList<Synonym>? synonyms = null;
                        // Synonyms are only requested when the expander accepts the token at this
                        // position; with none found, the word is matched as written.
                        if (SynonymExpander.CanExpand(tokens, token, index))
                            synonyms = SynonymExpander.GetSynonyms(text, options);

                        if (synonyms is { Count: > 0 })
                        {
                            AppendChar(context, token, '(');
                            // The query's setting picks the join: true gives (s1 || s2), false
                            // gives (s1 && s2).
                            var separator = query.Settings.Value ? " || " : " && ";
                            AppendOperator(context, token,
                                string.Join(separator, synonyms.Select(synonym => MatchExpression(token, synonym.Text))));
                            AppendChar(context, token, ')');
                        }
                        else
                        {
                            AppendMatch(context, token, text);
                        }
                    }
                    break;

                case RegexToken:
                    using (BeginToken(context, token))
                    {
                        if (needsAnd)
                            AppendOperator(context, token, " && ");

                        var regex = QueryRegex.ToRegex(text);
                        // Each regex takes the next free slot, so the first becomes parameters[0]
                        // and the second parameters[1], matching the value order used when
                        // compiling.
                        var parameterName = $"parameters[{context.Symbols.Count}]";
                        context.Append(token,
                            $"((System.Text.RegularExpressions.Regex){parameterName}).IsMatch(p1)",
                            [new QueryParameter(parameterName, regex)]);
                    }
                    break;

                case QuotedToken:
                case TermToken:
                    using (BeginToken(context, token))
                    {
                        if (needsAnd)
                            AppendOperator(context, token, " && ");

                        // Quoted text is matched without its quotes; unquoted terms are matched as
                        // written.
                        var value = QuotedText.IsQuoted(token) ? QuotedText.Unquote(text) : text;
                        AppendMatch(context, token, value);
                    }
                    break;

                // This includes a phrase modifier that does not follow a quoted token, which is
                // matched as plain text.
                default:
                    using (BeginToken(context, token))
                    {
                        if (needsAnd)
                            AppendOperator(context, token, " && ");

                        AppendMatch(context, token, text);
                    }
                    break;
            }

            if (token.Type != WhitespaceToken)
                previous = token;
        }

        // No blocks means nothing was emitted, so there is no expression to wrap in a lambda.
        if (context.Blocks.Count == 0)
            return null;

        var body = code.ToString();
        var parameters = context.Symbols;
        // A null symbol list also selects the two-argument form, since only a list with Count 0
        // matches the pattern.
        var prefix = parameters is { Count: 0 } ? "p1 => " : "(string p1,object[] parameters) => ";

        code.Insert(0, prefix);
        foreach (var mapping in context.Blocks)
        {
            // Inserting the prefix moves all output right, so each block's range shifts by its
            // length: with "p1 => " (6 characters) a block at 0–10 becomes 6–16.
            mapping.OutputRange.Begin += prefix.Length;
            mapping.OutputRange.End += prefix.Length;
        }

        return new QueryTranslation(context, code.ToString(), body);
    }

    private static bool CanTranslate(ParsedQuery? query)
    {
        if (query is null)
            return false;

        return query.IsValid;
    }

    private static void AppendChar(CodeBuilderContext context, IToken token, char value)
    {
        QueryCodeWriter.AppendCode(context, token, value);
    }

    private static void AppendOperator(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendCode(context, token, value);
    }

    private static void AppendMatch(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendContains(context, token, value);
    }

    /// <summary>
    /// Returns the expression text without writing it, so several synonym matches can be joined
    /// into one string and appended together.
    /// </summary>
    private static string MatchExpression(IToken token, string value)
    {
        return QueryCodeWriter.Contains(token, value);
    }

    private static void AppendRaw(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendCode(context, token, value);
    }

    /// <summary>
    /// The returned scope stays open while a token's output is written and is disposed afterwards,
    /// which brackets that output for the code builder.
    /// </summary>
    private static IDisposable BeginToken(CodeBuilderContext context, IToken token)
    {
        return QueryCodeWriter.BeginScope(context, token);
    }
}
