/*
 * Turns an NHibernate LINQ query into the SQL text it would run, by rebuilding its expression
 * against the session's factory and running it through the HQL AST translator.
 */
using NHibernate;
using NHibernate.Hql;
using NHibernate.Linq;
using NHibernate.Linq.Functions;
using System.Linq;

namespace Priravio.Data.NHibernate;

internal static partial class NHibernateEntityDataSessionExtensions
{
    public static string ToSql<T>(this IQueryable<T> query)
    {
        // Both casts throw InvalidCastException unless the query came from an NHibernate session's
        // LINQ provider.
        var nhProvider = (DefaultQueryProvider)((NhQueryable<T>)query).Provider;
        var session = nhProvider.Session;
        var sessionFactory = session.Factory;
        var nhLinqExpression = new NhLinqExpression(query.Expression, sessionFactory);
        var translatorFactory = new global::NHibernate.Hql.Ast.ANTLR.ASTQueryTranslatorFactory();
        // Only the first translator's SQL is kept, and the session's enabled filters are applied
        // to it.
        var translator = translatorFactory.CreateQueryTranslators(nhLinqExpression, null, false, session.EnabledFilters, sessionFactory).FirstOrDefault();
        // Gives null when no translator was produced.
        return translator?.SQLString;
    }
}
