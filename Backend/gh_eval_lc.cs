using System.Diagnostics;
using Priravio.Collections.Pagination;

/// <summary>
/// Represent a index field, such as
/// "Id", or "Category.Name".
/// </summary>
[DebuggerDisplay("FieldName={Name},IndexFieldType={IndexFieldType}")]
internal class IndexField
{
    /// <summary>
    /// Neither argument is checked, so a null name or type is stored as given.
    /// </summary>
    public IndexField(string name, gh_eval_ld indexFieldType)
    {
        Name = name;
        IndexFieldType = indexFieldType;
    }

    public string Name { get; set; }

    public gh_eval_ld IndexFieldType { get; set; }
}
