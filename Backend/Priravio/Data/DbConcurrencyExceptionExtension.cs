/*
 * Classifies exceptions as concurrency or conflict failures: a Postgres exception wrapping a
 * timeout, either at the top or one level down, counts as concurrency. All other cases defer to
 * PostgresExceptionExtension.
 */
using System;

namespace Priravio.Data {
    internal class DbConcurrencyExceptionExtension {
        public static bool IsConcurrencyException(Exception exception) {
            if (exception is Npgsql.PostgresException && exception.InnerException is TimeoutException) {
                return true;
            }
            // Checks one nesting level deeper, e.g. a wrapper whose inner exception is the
            // PostgresException holding the TimeoutException.
            var innerException = exception.InnerException;
            if (innerException is Npgsql.PostgresException && innerException.InnerException is TimeoutException) {
                return true;
            }
            return PostgresExceptionExtension.IsConcurrencyException(exception);
        }
        public static bool IsConflictException(Exception exception) {
            return PostgresExceptionExtension.IsConflictException(exception);
        }
    }
}
