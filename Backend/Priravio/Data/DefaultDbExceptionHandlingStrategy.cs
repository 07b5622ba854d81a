/*
 * Implements the strategy by delegating to DbStatementHelper and DbConcurrencyExceptionExtension,
 * and shares one instance through Instance; only the contains parameter is built here.
 */
using System;

namespace Priravio.Data {
    internal class DefaultDbExceptionHandlingStrategy : IDbExceptionHandlingStrategy {
        public static DefaultDbExceptionHandlingStrategy Instance { get; } = new DefaultDbExceptionHandlingStrategy();

        /// <summary>
        /// The exception checks, EscapeIdentifier and GetNumericTypeStatement are public on this
        /// class but are not part of the interface, so callers holding only the interface cannot
        /// reach them.
        /// </summary>
        public bool IsConcurrencyException(Exception exception) {
            return DbConcurrencyExceptionExtension.IsConcurrencyException(exception);
        }
        public bool IsConflictException(Exception exception) {
            return DbConcurrencyExceptionExtension.IsConflictException(exception);
        }
        /// <summary>
        /// Uses the same conflict test, so any exception classified as a conflict also reports as a
        /// constraint violation.
        /// </summary>
        public bool IsConstraintViolation(Exception exception) {
            return DbConcurrencyExceptionExtension.IsConflictException(exception);
        }
        public string TranslateSortBy(string sortBy) {
            return DbStatementHelper.TranslateSortBy(sortBy);
        }
        public string EscapeIdentifier(string s) {
            return DbStatementHelper.EscapeIdentifier(s);
        }
        public string TranslateContainsStatement(string s) {
            return DbStatementHelper.TranslateContainsStatement(s);
        }
        public string TranslateContainsParam(string s) {
            // Wraps the value in percent signs so it matches anywhere in the text, e.g. "abc"
            // becomes "%abc%"; percent or underscore characters inside s are passed through
            // unchanged.
            return "%" + s + "%";
        }
        public string GetDateTimeTypeStatement(string s) {
            return DbStatementHelper.GetDateTimeTypeStatement(s);
        }
        public string GetStringTypeStatement(string s) {
            return DbStatementHelper.GetStringTypeStatement(s);
        }
        public string GetNumericTypeStatement(string s) {
            return DbStatementHelper.GetNumericTypeStatement(s);
        }
    }
}
