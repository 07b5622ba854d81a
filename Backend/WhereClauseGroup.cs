/*
 * Models one node of a tree of filter fragments: a clause string, an optional junction type, the
 * clause's query parameters and optional child groups. Both shorter constructors forward to the
 * sequence overload, and children can be added later through AddChild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Priravio.Data.Query;

[DebuggerDisplay("WhereClause = {WhereClause}, JunctionType = {JunctionType}, Parameters = {Parameters}")]
internal class WhereClauseGroup
{
    private List<WhereClauseGroup> _children;
    private string _whereClause;
    private JunctionType? _junctionType;
    private List<QueryParameter> _parameters;
    [NonSerialized]
    private string _cache;

    public WhereClauseGroup(string whereClause, JunctionType? junctionType = null, List<WhereClauseGroup> children = null) : this(whereClause, (IEnumerable<QueryParameter>)null, junctionType, children)
    {
    }

    /// <summary>
    /// The parameter is wrapped in a one-element array, so a null parameter gives a list holding
    /// one null entry rather than a null list.
    /// </summary>
    public WhereClauseGroup(string whereClause, QueryParameter parameter, JunctionType? junctionType = null, List<WhereClauseGroup> children = null) : this(whereClause, new[] { parameter }, junctionType, children)
    {
    }

    public WhereClauseGroup(string whereClause, IEnumerable<QueryParameter> parameters, JunctionType? junctionType = null, List<WhereClauseGroup> children = null)
    {
        // The caller's list is kept by reference, so later AddChild calls also add to that list.
        _children = children;
        JunctionType = junctionType;
        WhereClause = whereClause;
        // ToList copies the sequence, so later changes to the caller's collection do not reach
        // this group.
        Parameters = parameters != null ? parameters.ToList() : null;
    }

    public string WhereClause
    {
        get { return _whereClause; }
        private set { _whereClause = value; }
    }

    public JunctionType? JunctionType
    {
        get { return _junctionType; }
        set { _junctionType = value; }
    }

    public List<QueryParameter> Parameters
    {
        get { return _parameters; }
        private set { _parameters = value; }
    }

    public List<WhereClauseGroup> Children
    {
        get { return _children; }
    }

    public void AddChild(WhereClauseGroup child)
    {
        // A group built without children gets its list only on the first added child.
        if (_children == null)
        {
            _children = new List<WhereClauseGroup>();
        }

        _children.Add(child);
    }

    public override int GetHashCode()
    {
        // The hash comes from the clause text alone, so groups with equal text but different
        // parameters hash alike, and a null clause falls back to the per-object hash.
        return WhereClause?.GetHashCode() ?? base.GetHashCode();
    }
}
