/*
 * Produces the SQL text an NHibernate LINQ query would run, by rebuilding its expression against
 * the query's own session factory and passing it through the HQL AST translator.
 */
using NHibernate.Hql.Ast.ANTLR;
using NHibernate.Linq;
using System.Linq;
using System.Linq.Expressions;

namespace Priravio.Query
{
    internal static class QueryableSqlExtensions
    {
        public static string ToSql<T>(this IQueryable<T> query)
        {
            // These casts only succeed for queries created from an NHibernate session; any other
            // provider throws InvalidCastException.
            var session = ((DefaultQueryProvider)((NhQueryable<T>)query).Provider).Session;
            var factory = session.Factory;
            var expression = new NhLinqExpression(query.Expression, factory);

            // Only the first translator's SQL is used; if none is produced, the result is null.
            return new ASTQueryTranslatorFactory()
                .CreateQueryTranslators(expression, null, false, session.EnabledFilters, factory)
                .FirstOrDefault()
                ?.SQLString;
        }
    }
}
