/*
 * Converts database exceptions raised through NHibernate. When the SQL exception wraps an inner
 * exception, it returns a HibernateException with that inner message; otherwise it returns the
 * original exception unchanged.
 */
using NHibernate;
using NHibernate.Exceptions;

namespace Priravio.Data.NHibernate;

internal class Exceptions : ISQLExceptionConverter
{
    public Exception Convert(AdoExceptionContextInfo context)
    {
        var exception = context.SqlException.InnerException;

        if (exception is not null)
        {
            var log = new List<string>();

            if (context.Sql?.Length > 0)
            {
                log.Add("SQL: " + context.Sql);
            }

            if(context.EntityName?.Length > 0)
            {
                var id = context.EntityId is null ? "" : $"#{context.EntityId}";
                log.Add("Entity: " + context.EntityName + id);
            }

            // The inner exception is passed as the cause, so its stack trace is kept.
            return new HibernateException(exception.Message, exception);
        }

        // With no inner exception, the original SQL exception is returned as is.
        return context.SqlException;
    }
}
