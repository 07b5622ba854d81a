using System;
using System.Linq;
using System.Threading.Tasks;
using Antlr4.Runtime;
using VeltaZa.QueryLanguage;
using TransformTokenDto = VeltaZa.QueryLanguage.TransformTokenDto;


class QueryCompiler
{
    private gh_eval_km _context;


    public QueryCompiler(gh_eval_km content)
    {
        _context = content;
    }

    public async Task<CompiledQuery> CompileAsync(string queryText)
    {
        try
        {
            var query = new gh_eval_agr(queryText);
            var matcher = await BuildMatcherAsync(query);
            return new CompiledQuery(query, matcher);

        }
        catch (gh_eval_agj ex)
        {
            gh_eval_yx.a(ex, false).eval_c().eval_c("QueryStringCompilationError").eval_c(ex.eval_b().
                Select(a => new TransformTokenDto
                {
                    TextOffset = a.eval_f()?.eval_e(),
                    CodeOffset = a.eval_f()?.eval_b(),
                    Index = a.eval_f()?.eval_f() ?? -1,
                    Text = a.eval_f()?.a?.Text,
                    Code = a.eval_f()?.eval_a(),
                    Message = a.eval_d()
                }).ToArray()).a();

            throw;
        }


    }

    public Task<QueryMatcher> BuildMatcherAsync(gh_eval_agr query)
    {
        return BuildMatcherAsync(query, _context);
    }

    public async Task<QueryMatcher> BuildMatcherAsync(gh_eval_agr query, gh_eval_km context)
    {
        if (query == null || !query.eval_u())
            throw new ArgumentException("query not valid", nameof(query));

        var fv = await gh_eval_fw.eval_b(query, context);
        if (fv == null)
            return null;

        return new QueryMatcher(fv.eval_d(), fv.eval_e(), fv.eval_a());
    }
}
