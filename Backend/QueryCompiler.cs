/*
 * Turns query text into a CompiledQuery. The text is parsed, checked for validity, and passed with
 * compile options to the predicate compiler, whose result is wrapped in a QueryMatcher.
 * CompileAsync runs both steps, and the BuildMatcherAsync overloads also work on an already parsed
 * query.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Antlr4.Runtime;
using VeltaZa.QueryLanguage;
using TransformTokenDto = VeltaZa.QueryLanguage.TransformTokenDto;
using VeltaZa.Backend.Queries;


class QueryCompiler
{
    private QueryCompileOptions _context;


    public QueryCompiler(QueryCompileOptions content)
    {
        _context = content;
    }

    public async Task<CompiledQuery> CompileAsync(string queryText)
    {
        try
        {
            var query = new ParsedQuery(queryText);
            var matcher = await BuildMatcherAsync(query);
            return new CompiledQuery(query, matcher);

        }
        catch (QueryTransformException ex)
        {
            // Each transform error is reported as a warning with its token's source and output
            // ranges, index, text and code. A missing token gives null fields and index -1.
            ExceptionExtensions.WithEx(ex, false).AsWarning().WithErrorCode("QueryStringCompilationError").WithCustomData(ex.Errors.
                Select(a => new TransformTokenDto
                {
                    TextOffset = a.TransformToken?.SourceRange,
                    CodeOffset = a.TransformToken?.OutputRange,
                    Index = a.TransformToken?.Index ?? -1,
                    Text = a.TransformToken?.Token?.Text,
                    Code = a.TransformToken?.Code,
                    Message = a.Message
                }).ToArray()).Build();

            // Rethrowing keeps the failure visible to callers after it has been reported.
            throw;
        }


    }

    public Task<QueryMatcher> BuildMatcherAsync(ParsedQuery query)
    {
        return BuildMatcherAsync(query, _context);
    }

    public async Task<QueryMatcher> BuildMatcherAsync(ParsedQuery query, QueryCompileOptions context)
    {
        // CompileAsync does not catch this ArgumentException, so it reaches the caller.
        if (query == null || !query.IsValid)
            throw new ArgumentException("query not valid", nameof(query));

        var fv = await QueryPredicateCompiler.CompileAsync(query, context);
        // When the predicate compiler returns null, the matcher is null, and so is
        // CompiledQuery.Matcher.
        if (fv == null)
            return null;

        return new QueryMatcher(fv.Value, fv.Name, fv.Label);
    }
}
