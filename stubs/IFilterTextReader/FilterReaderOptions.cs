// Stand-in for IFilterTextReader.FilterReaderOptions (IFilterTextReader package, not served).
// Only the options the code sets; the stand-in's readers have no embedded content or property text to leave out or add.
namespace IFilterTextReader;

/// <summary>
/// Options that control the way the <see cref="FilterReader"/> processes files
/// </summary>
public class FilterReaderOptions
{
    /// <summary>
    /// When set to <c>true</c> embedded content (e.g. an attachment) is not read
    /// </summary>
    public bool DisableEmbeddedContent { get; set; }

    /// <summary>
    /// When set to <c>true</c> the document's metadata properties are also returned
    /// </summary>
    public bool IncludeProperties { get; set; }
}
