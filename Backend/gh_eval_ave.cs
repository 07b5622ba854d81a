/*
 * Declares small state, item and error record types, plus an application service that exposes file
 * text reading and searching. Each service method hands its request straight to the injected
 * reader or searcher and returns that result. The record types are plain property holders with no
 * logic of their own.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Priravio;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.FileSystem;

#pragma warning disable CS1591, CS0108, CS8618, CS8625

/// <summary>
/// The constructor sets only First, so Second and Third stay 0 until they are assigned.
/// </summary>
internal class IntTripleState : StateRecordBase
{
    public IntTripleState(int first)
    {
        First = first;
    }

    public int First { get; set; }

    public int Second { get; set; }

    public int Third { get; set; }
}
internal class EmptyState : StateRecordBase
{
}
internal class ValuePairItem<TFirst, TSecond> : ItemRecordBase
{
    public gh_eval_axh Source { get; init; }

    public TFirst First { get; init; }

    public TSecond Second { get; init; }

    /// <summary>
    /// Unlike the init-only members above, State can be changed after the item is constructed.
    /// </summary>
    public TraceEntry? State { get; set; }
}
internal class ExceptionRecord : IScopedDispatchAction
{
    public IServiceScopeContext Item { get; set; }

    public Priravio.Data.ISession Context { get; set; }

    public Exception Error { get; set; }
}
/// <summary>
/// Its members start as null, so a value that was never set can be told apart from an explicit 0.
/// </summary>
internal class NullableIntTripleState : StateRecordBase
{
    public int? First { get; set; }

    public int? Second { get; set; }

    public int? Third { get; set; }
}
internal class FileTextAppService : ApplicationServiceBase, IFileTextAppService
{
    private readonly FileTextReader fileTextReader;

    private FileTextSearcher textSearcher;

    public FileTextAppService(IServiceProvider serviceProvider, FileTextReader fileTextReader, FileTextSearcher textSearcher)
        : base(serviceProvider)
    {
        this.fileTextReader = fileTextReader;
        this.textSearcher = textSearcher;
    }

    /// <summary>
    /// Reads with the default resolve options and returns only the Text of the result.
    /// </summary>
    public async Task<string> GetFileTextByPath([FromQuery] string path)
    {
        var result = await fileTextReader.ReadTextAsync(path, ContentResolveOptions.Default);
        return result.Text;
    }

    public Task<string[]> GetFileTexts([FromBody] FileLinesRequest request)
    {
        return textSearcher.GetLinesAsync(request);
    }

    public Task<string> SearchFileText(CustomQueryArgument request)
    {
        // Wraps the custom argument in a paged query built from its SearchArgument, so both search
        // methods end in the same SearchTextAsync call.
        return textSearcher.SearchTextAsync(new PagedQueryArgument(request, PagedQuery.From(request.SearchArgument)));
    }

    public Task<string> SearchFileTextByQuery(PagedQueryArgument query)
    {
        return textSearcher.SearchTextAsync(query);
    }
}
