using System;

#nullable enable

namespace Priravio.Data
{
    [Serializable]
    internal class UserTypeDataException : NHibernate.HibernateException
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
    }
}
