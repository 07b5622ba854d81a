/*
 * Builds a row-count query from an existing NHibernate HQL query and copies its bound parameter
 * values onto a new query created on a session or SessionWrapper. ToCountQuery prefixes the query
 * string and calls CopyTo, which creates the query and passes it to CopyParametersTo.
 */
using NHibernate;
using NHibernate.Impl;

namespace Priravio.Data.NHibernate.Linq.Impl

{
    internal static class QueryExtensions

    {
        public static IQuery ToCountQuery(this IQuery query, ISession session)
        {
            // For example "from Order o where o.Total > :min" becomes "select count(*) from Order
            // o where o.Total > :min", so the copied parameters still match.
            return query.CopyTo(session, "select count(*) " + query.QueryString);
        }

        public static IQuery ToCountQuery(this IQuery query, SessionWrapper session)
        {
            return query.CopyTo(session, "select count(*) " + query.QueryString);
        }

        public static IQuery CopyTo(this IQuery query, SessionWrapper session, string queryString)
        {
            return query.CopyParametersTo(session.CreateQuery(queryString));
        }

        public static IQuery CopyTo(this IQuery query, ISession session, string queryString)
        {
            return query.CopyParametersTo(session.CreateQuery(queryString));
        }

        public static IQuery CopyParametersTo(this IQuery query, IQuery target)
        {
            // The cast needs the concrete QueryImpl to read bound values; any other IQuery
            // implementation throws InvalidCastException.
            var source = (QueryImpl)query;
            var parameters = source.GetQueryParameters();

            var positionalValues = parameters.PositionalParameterValues;
            if (positionalValues != null && positionalValues.Length > 0)
            {
                // Values go to the same zero-based positions, so placeholder order must match the
                // original.
                for (var position = 0; position < positionalValues.Length; position++)
                    target.SetParameter(position, positionalValues[position]);
            }

            var namedParameters = parameters.NamedParameters;
            if (namedParameters != null && namedParameters.Count > 0)
            {
                // Only the raw value is copied, not its stored NHibernate type.
                foreach (var item in namedParameters)
                    target.SetParameter(item.Key, item.Value.Value);
            }

            return target;
        }

        public static IQuery StartAt(this IQuery query, int firstResult)
        {
            return query.SetFirstResult(firstResult);
        }

        public static IQuery WithFetchSize(this IQuery query, int fetchSize)
        {
            return query.SetFetchSize(fetchSize);
        }
    }
}
