namespace VeltaZa.FileSystem;

/// <summary>api/app/content-resolve-test/resolve-by-path: a file's content as the built content resolve reads it.</summary>
internal class ContentResolveTestAppService(IServiceProvider serviceProvider, gh_eval_av4 fileTextReader) : gh_eval_blg(serviceProvider)
{
    public async Task<string> ResolveByPath(ContentResolveTestInput model)
    {
        ArgumentNullException.ThrowIfNull(model);
        var result = await fileTextReader.eval_a(model.Path, gh_eval_hm.Default);
        return result.eval_c;
    }
}
