using System.Linq;
using Priravio.Data.Query;

[global::System.Diagnostics.DebuggerDisplay("WhereClause = {WhereClause}, Parameters = {_parameters}")]
internal class WhereExpression : global::System.ICloneable
{
    private string _whereClause;
    private readonly global::System.Collections.Generic.List<QueryParameter> _parameters;
    private readonly global::System.Collections.Generic.List<WhereClauseGroup> _filters;

    /// <summary>
    /// Create a new expression
    /// </summary>
    public WhereExpression()
    {
        _parameters = new global::System.Collections.Generic.List<QueryParameter>();
        _filters = new global::System.Collections.Generic.List<WhereClauseGroup>();
    }
    /// <summary>
    /// Copy Constructor
    /// </summary>
    /// <param name="value"></param>
    public WhereExpression(WhereExpression value)
    {
        _whereClause = value._whereClause;

        _parameters = new global::System.Collections.Generic.List<QueryParameter>(value._parameters);
        _filters = new global::System.Collections.Generic.List<WhereClauseGroup>(value._filters);
    }
    /// <summary>
    /// Create a copy of the WhereExpression
    /// </summary>
    /// <returns></returns>
    public WhereExpression Copy()
    {
        return new WhereExpression(this);
    }

    /// <summary>
    /// Create a copy of the WhereExpression
    /// </summary>
    object global::System.ICloneable.Clone()
    {
        return Copy();
    }

    /// <summary>
    /// Expression in Where format
    /// </summary>
    public string WhereClause
    {
        get { return _whereClause; }
    }
    /// <summary>
    /// The Parameter Values
    /// </summary>
    public global::System.Collections.Generic.IReadOnlyList<object> ParameterValues
    {
        get { return _parameters.Select(p => p.Value).ToList(); }
    }
    /// <summary>
    /// The Parameter Values
    /// </summary>
    public void AddParameters(global::System.Collections.Generic.IEnumerable<object> parameters)
    {
        foreach (var parameter in parameters)
        {
            _parameters.Add(new QueryParameter($"p{_parameters.Count}", parameter, null));
        }
    }
    /// <param name="queryColumnName">The Column Name, Expression Alias, or Join Alias]This.ColumnName example</param>
    /// <param name="queryValue">The value subtituted into the Where Clause</param>
    /// <param name="expression">The where expression</param>
    public void AddParameter(string queryColumnName, object queryValue, object expression = null)
    {
        _parameters.Add(new QueryParameter(queryColumnName, queryValue, expression));
    }

    /// <summary>
    /// The List of QueryParameters
    /// </summary>
    public global::System.Collections.Generic.List<QueryParameter> Parameters
    {
        get { return _parameters; }
    }

    /// <summary>
    /// How many filters in this expression
    /// </summary>
    public int Count
    {
        get { return _filters.Count; }
    }

    /// <summary>
    /// And Where(
    /// </summary>
    public WhereExpression And(WhereClauseGroup grp)
    {
        Add(grp, JunctionType.And);
        return this;
    }
    /// <summary>
    /// Or Where(
    /// </summary>
    public WhereExpression Or(WhereClauseGroup grp)
    {
        Add(grp, JunctionType.Or);
        return this;
    }
    /// <summary>
    /// And Where
    /// </summary>
    public WhereExpression And(string whereClause)
    {
        Add(new WhereClauseGroup(whereClause, null, null), JunctionType.And);
        return this;
    }
    /// <summary>
    /// Or Where
    /// </summary>
    public WhereExpression Or(string whereClause)
    {
        Add(new WhereClauseGroup(whereClause, null, null), JunctionType.Or);
        return this;
    }
    /// <summary>
    /// A WhereClause
    /// </summary>
    /// <param name="whereClause"></param>
    /// <param name="queryParam"></param>
    public WhereExpression And(string whereClause, QueryParameter queryParam)
    {
        Add(new WhereClauseGroup(whereClause, queryParam, null, null), JunctionType.And);
        return this;
    }
    /// <summary>
    /// A WhereClause
    /// </summary>
    /// <param name="whereClause"></param>
    /// <param name="queryParam"></param>
    public WhereExpression Or(string whereClause, QueryParameter queryParam)
    {
        Add(new WhereClauseGroup(whereClause, queryParam, null, null), JunctionType.Or);
        return this;
    }

    /// <summary>
    /// Add Query
    /// </summary>
    public WhereExpression Add(WhereClauseGroup item, JunctionType type)
    {
        if(item.IsWhereNull())
        {
            throw new global::System.ArgumentNullException("item");
        }

        if (string.IsNullOrEmpty(item.WhereClause))
        {
            throw new global::System.ArgumentException("item.Where");
        }

        string temp;
        _filters.Add(item);
        global::System.Collections.Generic.List<WhereClauseGroup> items = item.Children;

        if (items != null && items.Count != 0)
        {// SubGroup
            var builder = new global::System.Text.StringBuilder(items.Count * 10);
            builder.Append(" (");
            builder.Append(items[0].WhereClause);
            for (var i = 1; i < items.Count; i++)
            {
                var child = items[i];
                builder.Append(" " + child.JunctionType.GetValueOrDefault(JunctionType.And).ToString() + " ");
                builder.Append(child.WhereClause);
            }

            builder.Append(") ");
            temp = builder.ToString();
        }
        else
        {
            temp = item.WhereClause;
        }

        if (_whereClause == null)
        {
            _whereClause = temp;
        }
        else
        {
            _whereClause = _whereClause + " " + type + " (" + temp + ") ";
        }

        if (item.Parameters != null && item.Parameters.Count > 0)
        {
            _parameters.AddRange(item.Parameters);
        }

        return this;
    }

    /// <summary>
    /// Add All The Filters (at root level)
    /// </summary>
    public WhereExpression Add(WhereExpression filters)
    {
        if(filters == null)
        {
            throw new global::System.ArgumentNullException("filters");
        }

        for (int i = 0; i < filters._filters.Count; i++)
        {
            var filter = filters._filters[i];
            Add(filter, filter.JunctionType.GetValueOrDefault(JunctionType.And));
        }

        return this;
    }
}
namespace Priravio.Data.Query
{
    /// <summary>
    /// Relationship between the queries
    /// </summary>
    internal enum JunctionType
    {
        And = 1,
        Or = 2

    }
}
