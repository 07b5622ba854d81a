using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

#pragma warning disable CS1591, CS0108, CS8618, CS8625

internal class IntTripleState : gh_eval_avk
{
    public IntTripleState(int first)
    {
        First = first;
    }

    public int First { get; set; }

    public int Second { get; set; }

    public int Third { get; set; }
}
internal class EmptyState : gh_eval_avk
{
}
internal class ValuePairItem<TFirst, TSecond> : gh_eval_avh
{
    public gh_eval_axh Source { get; init; }

    public TFirst First { get; init; }

    public TSecond Second { get; init; }

    public gh_eval_beb? State { get; set; }
}
internal class ExceptionRecord : gh_eval_bh1
{
    public gh_eval_abb Item { get; set; }

    public gh_eval_bkg Context { get; set; }

    public Exception Error { get; set; }
}
internal class NullableIntTripleState : gh_eval_avk
{
    public int? First { get; set; }

    public int? Second { get; set; }

    public int? Third { get; set; }
}
internal class FileTextAppService : gh_eval_blg, gh_eval_avp
{
    private readonly gh_eval_av4 fileTextReader;

    private gh_eval_az9 textSearcher;

    public FileTextAppService(IServiceProvider serviceProvider, gh_eval_av4 fileTextReader, gh_eval_az9 textSearcher)
        : base(serviceProvider)
    {
        this.fileTextReader = fileTextReader;
        this.textSearcher = textSearcher;
    }

    public async Task<string> GetFileTextByPath([FromQuery] string path)
    {
        var result = await fileTextReader.eval_a(path, gh_eval_hm.Default);
        return result.eval_c;
    }

    public Task<string[]> GetFileTexts([FromBody] gh_eval_az5 request)
    {
        return textSearcher.eval_a(request);
    }

    public Task<string> SearchFileText(gh_eval_a0f request)
    {
        return textSearcher.eval_c(new gh_eval_a0g((gh_eval_a0d)request, gh_eval_a1z.From(request.SearchArgument)));
    }

    public Task<string> SearchFileTextByQuery(gh_eval_a0g query)
    {
        return textSearcher.eval_c(query);
    }
}
