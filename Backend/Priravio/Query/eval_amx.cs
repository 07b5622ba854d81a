/*
 * Extension methods on NHibernate IQuery that pair a query with a count query, or that set paging
 * and fetch size. The overloads without an explicit count query build one and defer to the
 * overloads that take one. Those create the count query from a session or an eval_al7 source and
 * pass both queries to a.
 */
using Priravio.Data;
using Priravio.Utilities;
using Priravio.Utilities.Config;
using NHibernate;

namespace Priravio.Query
{
    internal static partial class QueryExtensions
    {
        public static IQuery WithCountQuery(this IQuery query, ISession session)
        {
            // The count text is the query text with a prefix, so "from Order o" becomes "select
            // count(*) from Order o". This expects the query to have no select clause of its own.
            return query.WithCountQuery(session, "select count(*) " + query.QueryString);
        }
        
        public static IQuery WithCountQuery(this IQuery query, eval_al7 source)
        {
            return query.WithCountQuery(source, "select count(*) " + query.QueryString);
        }
        
        public static IQuery WithCountQuery(this IQuery query, eval_al7 source, string countQuery)
        {
            return a(query, source.eval_ld(countQuery));
        }
        
        public static IQuery WithCountQuery(this IQuery query, ISession session, string countQuery)
        {
            return a(query, session.CreateQuery(countQuery));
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
