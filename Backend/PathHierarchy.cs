using System.IO;
using System.Linq;

/// <summary>
/// A path searched as a hierarchy of folder names.
/// </summary>
internal class PathHierarchy
{
    public PathHierarchy(string text)
    {
        Text = text;
        IsRooted = Path.IsPathRooted(text);
        var start = 0;
        Segments = text.Split('/', '\\').Select(name =>
        {
            var segment = new PathSegment(name.Length == 0 ? System.Array.Empty<QueryTerm>() : new[] { new QueryTerm(name, start, start + name.Length - 1, QueryTermKind.Value) });
            start += name.Length + 1;
            return segment;
        }).ToArray();
    }

    public string Text { get; }

    public bool IsRooted { get; }

    public PathSegment[] Segments { get; }
}
