namespace Priravio.Data.Query
{
    /// <summary>
    /// A named value substituted into a where clause.
    /// </summary>
    internal class QueryParameter
    {
        /// <param name="name">The column name, expression alias or parameter name</param>
        /// <param name="value">The value substituted into the where clause</param>
        /// <param name="expression">The where expression the value belongs to</param>
        public QueryParameter(string name, object value, object expression = null)
        {
            Name = name;
            Value = value;
            Expression = expression;
        }

        public string Name { get; }

        public object Value { get; }

        public object Expression { get; }
    }
}
