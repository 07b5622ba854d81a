/*
 * Declares a serializable internal exception deriving from NHibernate's HibernateException, whose
 * three constructors pass message and inner exception straight to the base.
 */
using System;

#nullable enable

namespace Priravio.Data
{
    [Serializable]
    internal class ContextSessionException : global::NHibernate.HibernateException
    {
        public ContextSessionException()
        {
        }

        public ContextSessionException(String message) : base(message)
        {
        }

        public ContextSessionException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
