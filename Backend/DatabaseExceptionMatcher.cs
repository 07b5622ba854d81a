/*
 * Classifies database exceptions as timeouts, unique-key violations or duplicate-path violations.
 * Each check passes a message-based predicate to ExceptionUtil.FindMatching and reports true when
 * that returns a non-null exception. MySqlCompatibleDialect calls these checks to answer its
 * ISqlDialect questions.
 */
using System;
using Priravio.Internal;

internal class DatabaseExceptionMatcher
{
    /// <summary>
    /// A candidate matches if its direct inner exception is a TimeoutException, or if its message
    /// equals the fixed command-timeout text exactly.
    /// </summary>
    public static bool eval_c(Exception exception)
    {
        return ExceptionUtil.FindMatching(exception, ex =>
        {
            if (!(ex.InnerException is TimeoutException) && !(ex.Message == "The Command Timeout expired before the operation completed."))
            {
                return false;
            }

            return true;
        }) != null;
    }

    public static bool IsUniqueKeyViolation(Exception exception)
    {
        return ExceptionUtil.FindMatching(exception, ex =>
        {
            string text = ex.Message;
            // Both prefixes are compared ordinally, so case must match. For example, "Duplicate
            // entry 'x' for key 'k'" matches, and so does "constraint failed: ...".
            if (!text.StartsWith("Duplicate entry ", StringComparison.Ordinal))
            {
                return text.StartsWith("constraint failed", StringComparison.Ordinal);
            }

            return true;
        }) != null;
    }

    public static bool IsDuplicatePath(Exception exception)
    {
        return ExceptionUtil.FindMatching(exception, ex =>
        {
            // A match needs both the duplicate prefix and a message ending with that index name
            // plus its closing quote, so a duplicate on any other key is rejected.
            if (ex.Message.StartsWith("Duplicate entry ", StringComparison.Ordinal) && ex.Message.EndsWith("idx_tz_FileSystem_Path'", StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }) != null;
    }
}
