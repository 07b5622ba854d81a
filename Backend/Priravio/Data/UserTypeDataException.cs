/*
 * Declares a serializable NHibernate exception whose fourth constructor folds a column name and a
 * value into the message, so message "Bad", column "Age" and value "x" give "Bad (column Age,
 * value x)".
 */
using System;

#nullable enable

namespace Priravio.Data
{
    [Serializable]
    internal class UserTypeDataException : global::NHibernate.HibernateException
    {
        public UserTypeDataException()
        {
        }

        public UserTypeDataException(String message) : base(message)
        {
        }

        public UserTypeDataException(String message, Exception innerException) : base(message, innerException)
        {
        }

        public UserTypeDataException(String columnName, String value, String message, Exception innerException)
            : base($"{message} (column {columnName}, value {value})", innerException)
        {
        }
    }
}
