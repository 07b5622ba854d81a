using System.Text;
using Antlr4.Runtime;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace VeltaZa.Backend.Queries;

internal class QueryPredicateCompiler
{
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

    public static Task<CompiledQuery<Func<string, bool>>?> CompileAsync(string query, QueryCompileOptions options)
    {
        var parsed = new ParsedQuery(query);
        if (!CanTranslate(parsed))
            return Task.FromResult<CompiledQuery<Func<string, bool>>?>(null);

        return CompileAsync(parsed, options);
    }

    public static async Task<CompiledQuery<Func<string, bool>>?> CompileAsync(ParsedQuery query, QueryCompileOptions options)
    {
        var translation = Translate(query, options);
        if (translation?.GetCode() is null)
            return null;

        try
        {
            var parameters = translation.GetContext().GetParameters();
            if (parameters is { Count: > 0 })
            {
                var predicate = await CSharpScript.EvaluateAsync<Func<string, object[], bool>>(translation.GetCode());
                var values = translation.GetContext().GetParameters().Select(p => p.GetValue()).ToArray();
                return new CompiledQuery<Func<string, bool>>(text => predicate(text, values),
                    translation.GetCode(), translation.GetBody());
            }

            var compiled = await CSharpScript.EvaluateAsync<Func<string, bool>>(translation.GetCode());
            return new CompiledQuery<Func<string, bool>>(compiled, translation.GetCode(), translation.GetBody());
        }
        catch (CompilationErrorException ex)
        {
            throw QueryCodeWriter.CreateCompileException(translation, ex);
        }
    }

    public static QueryTranslation? Translate(string query, QueryCompileOptions options)
    {
        var parsed = new ParsedQuery(query);
        if (!CanTranslate(parsed))
            return null;

        return Translate(parsed, options);
    }

    public static QueryTranslation? Translate(ParsedQuery query, QueryCompileOptions options)
    {
        if (!CanTranslate(query))
            throw new ArgumentException("query not valid", "query");

        var tokens = query.GetTokens();
        var code = new StringBuilder(query.GetText().Length);
        var context = new CodeBuilderContext(code);
        IToken? previous = null;

        for (var index = 0; index < tokens.Length - 1; index++)
        {
            var afterOperator = previous is not null && previous.Type is AndToken or OrToken;
            var afterOpenParen = previous is not null && previous.Type == OpenParenToken;
            var needsAnd = index > 0 && context.GetMappings().Count > 0 && !afterOperator && !afterOpenParen;

            var token = tokens[index];
            if (token.IsHidden())
                continue;

            var isStopWord = StopWords.IsStopWord(token.Text);
            var text = token.Text;
            var type = token.Type;

            switch (type)
            {
                case OpenParenToken:
                    using (BeginToken(context, token))
                    {
                        var joinWithOr = context.GetMappings().Count > 0 && !afterOperator && !afterOpenParen;
                        AppendOperator(context, token, joinWithOr ? " || (" : "(");
                    }
                    break;

                case CloseParenToken:
                    using (BeginToken(context, token))
                        AppendOperator(context, token, ") ");
                    break;

                case PhraseModifierToken when previous?.Type == QuotedToken:
                    break;

                case AndToken:
                    if (context.GetMappings().Count > 0 && !afterOperator && !afterOpenParen)
                    {
                        using (BeginToken(context, token))
                            AppendOperator(context, token, " && ");
                    }
                    break;

                case OrToken:
                    if (context.GetMappings().Count > 0 && !afterOperator && !afterOpenParen)
                    {
                        using (BeginToken(context, token))
                            AppendOperator(context, token, " || ");
                    }
                    break;

                case NotToken:
                    using (BeginToken(context, token))
                        AppendOperator(context, token, "!");
                    break;

                case WhitespaceToken:
                    break;

                case WordToken:
                    if (isStopWord)
                        continue;

                    using (BeginToken(context, token))
                    {
                        if (needsAnd)
                            AppendOperator(context, token, " && ");

                        IList<Synonym>? synonyms = null;
                        if (SynonymExpander.CanExpand(tokens, token, index))
                            synonyms = SynonymExpander.GetSynonyms(text, options);

                        if (synonyms is { Count: > 0 })
                        {
                            AppendChar(context, token, '(');
                            var separator = query.GetOptions().JoinSynonymsWithOr() ? " || " : " && ";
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

                        var regex = QueryRegex.Create(text);
                        var parameterName = $"parameters[{context.GetParameters().Count}]";
                        context.AddParameterExpression(token,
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

                        var value = QuotedText.IsQuoted(token) ? QuotedText.Unquote(text) : text;
                        AppendMatch(context, token, value);
                    }
                    break;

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

        if (context.GetMappings().Count == 0)
            return null;

        var body = code.ToString();
        var parameters = context.GetParameters();
        var prefix = parameters is { Count: 0 } ? "p1 => " : "(string p1,object[] parameters) => ";

        code.Insert(0, prefix);
        foreach (var mapping in context.GetMappings())
        {
            mapping.GetRange().Begin += prefix.Length;
            mapping.GetRange().End += prefix.Length;
        }

        return new QueryTranslation(context, code.ToString(), body);
    }

    private static bool CanTranslate(ParsedQuery? query)
    {
        if (query is null)
            return false;

        return query.IsValid();
    }

    private static void AppendChar(CodeBuilderContext context, IToken token, char value)
    {
        QueryCodeWriter.AppendChar(context, token, value);
    }

    private static void AppendOperator(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendOperator(context, token, value);
    }

    private static void AppendMatch(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendMatch(context, token, value);
    }

    private static string MatchExpression(IToken token, string value)
    {
        return QueryCodeWriter.MatchExpression(token, value);
    }

    private static void AppendRaw(CodeBuilderContext context, IToken token, string value)
    {
        QueryCodeWriter.AppendRaw(context, token, value);
    }

    private static IDisposable BeginToken(CodeBuilderContext context, IToken token)
    {
        return QueryCodeWriter.BeginToken(context, token);
    }
}
