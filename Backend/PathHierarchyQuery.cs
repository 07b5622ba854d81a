/*
 * Wraps a PathHierarchy as a query element with a parse context, passing its text, segments and
 * rootedness through, and flattening the terms of all segments into one sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

internal class PathHierarchyQuery : QueryElement {
    private PathHierarchy pathHierarchy;

    public PathHierarchyQuery(PathHierarchy pathHierarchy, QueryParseContext pathHierarchyParseContext) : base(pathHierarchyParseContext) {
        PathHierarchy = pathHierarchy ?? throw new ArgumentNullException("pathHierarchy");
    }

    #region 属性

    /// <summary>获取或设置 <see cref="pathHierarchy"/> 的值</summary>
    public PathHierarchy PathHierarchy {
        get => pathHierarchy;
        set => pathHierarchy = value;
    }

    public string Text => PathHierarchy.Text;

    public PathSegment[] Segments => PathHierarchy.Segments;

    #endregion

    /// <summary>
    /// A null query throws rather than converting to null.
    /// </summary>
    public static implicit operator PathHierarchy(PathHierarchyQuery? obj) {
        if (obj == null) {
            throw new ArgumentNullException("obj");
        }
        return obj.PathHierarchy;
    }

    public bool IsRooted() {
        return PathHierarchy.IsRooted;
    }

    /// <summary>返回可取值的集合。</summary>
    public IEnumerable<QueryTerm> GetTerms() {
        // A null Segments array gives an empty sequence; otherwise terms come in segment order,
        // then in each segment's own order.
        return Segments?.SelectMany(segment => segment.Terms) ?? Array.Empty<QueryTerm>();
    }
}
