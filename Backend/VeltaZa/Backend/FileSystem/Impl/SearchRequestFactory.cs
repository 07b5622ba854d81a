using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Makes the searches of the index.</summary>
internal class SearchRequestFactory
{
    private readonly IndexOptionProvider _options;

    public SearchRequestFactory(IndexOptionProvider options)
    {
        _options = options;
    }

    /// <summary>The search of the entries under the job's folders.</summary>
    public IndexSearchRequest CreateForJob(IndexJob job)
    {
        var query = new BooleanQuery();
        foreach (var provider in job.GetStartInfo().GetProviderSet()?.GetProviders() ?? Enumerable.Empty<IndexProvider>().ToArray())
        {
            var folder = Path.GetFullPath(provider.Directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            query.Add(new PrefixQuery(new Term("Id", folder)), Occur.SHOULD);
        }

        return new IndexSearchRequest(query, _options.MaxResults);
    }
}
