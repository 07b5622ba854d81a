/*
 * Holds one ignore rule: its expression, the kind of rule in FilterType, whether it includes or
 * excludes, and the SourceId of the source it belongs to.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// FilterService fills this type from CustomFilterModel instances through the object mapper.
/// </summary>
[DebuggerDisplay("FilterType = {FilterType}, Expression = {Expression}, FilterFlags = {FilterFlags}, SourceId = {SourceId}")]
[MapFrom(typeof(CustomFilterModel))]
internal class FileSystemIgnore
{
    public FileSystemIgnore()
    {
    }

    public FileSystemIgnore(string expression, string filterType)
    {
        Expression = expression;
        FilterType = filterType;
    }
    
    public string Id { get; set; }
    public string Expression { get; set; }
    public string SourceId { get; set; }

    public FilterFlags? FilterFlags { get; set; }

    public DevelopIndexLevel AnalyzeLevel { get; set; }

    public string FilterType { get; set; }
    public string Description { get; set; }
    public DateTime CreatedAt { get; set; }
}
