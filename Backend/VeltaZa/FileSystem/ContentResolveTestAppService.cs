using VeltaZa.Backend.FileSystem;

namespace VeltaZa.FileSystem;

/// <summary>api/app/content-resolve-test/resolve-by-path: a file's content as the built content resolve reads it.</summary>
internal class ContentResolveTestAppService(IServiceProvider serviceProvider, FileTextReader fileTextReader) : ApplicationServiceBase(serviceProvider)
{
    public async Task<string> ResolveByPath(ContentResolveTestInput model)
    {
        ArgumentNullException.ThrowIfNull(model);
        var result = await fileTextReader.ReadTextAsync(model.Path, ContentResolveOptions.Default);
        return result.Text;
    }
}
