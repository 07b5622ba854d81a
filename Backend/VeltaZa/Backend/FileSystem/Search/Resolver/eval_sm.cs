/*
 * Holds the array of SearchResolver instances passed in at construction and returns that same
 * array instance from GetResolvers, without copying or filtering it.
 */
using Microsoft.Extensions.DependencyInjection;

using Priravio;
using System.Diagnostics.CodeAnalysis;

using VeltaZa.Backend.FileSystem.Search;
using VeltaZa.Backend.FileSystem.Search.Query;
using VeltaZa.Backend.TdNetLibrary;

namespace VeltaZa.Backend.FileSystem.Search.Resolver
{
    internal class SearchResolverSet
    {
        private readonly SearchResolver[] _resolvers;

        public SearchResolverSet(SearchResolver[] resolvers) => _resolvers = resolvers;

        public SearchResolver[] GetResolvers() => _resolvers;
    }
}
