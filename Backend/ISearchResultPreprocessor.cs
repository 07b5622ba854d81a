using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa;

/// <summary>
/// A preprocessor the search result composer (gpm.cs SearchResultComposer) runs over a page's hits before it maps them.
/// </summary>
internal interface ISearchResultPreprocessor
{
    Task PreprocessAsync(IList<FileSearchResult> items, FileSearchContext context);
}
