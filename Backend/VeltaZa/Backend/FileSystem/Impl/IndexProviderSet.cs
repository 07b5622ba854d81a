using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The folders of an index job.</summary>
internal class IndexProviderSet
{
    private readonly IndexProvider[] _providers;

    public IndexProviderSet(IEnumerable<IndexProvider> providers)
    {
        _providers = providers.ToArray();
    }

    public IndexProvider[] GetProviders() => _providers;
}
