/*
 * Attaches an HTTP status code to exception extra info under a reserved Items key and reads it
 * back, with one writer on the builder and one on the info object.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Priravio.ErrorHandling;

namespace Priravio.AspNetCore.Extensions
{
    static class ExceptionExtraInfoExtensions
    {
        const string HttpStatusCodeKey = "__HttpStatusCode";

        public static global::System.Nullable<global::System.Net.HttpStatusCode> GetHttpStatusCode(this ExceptionExtraInfo
            info)
        {
            global::System.Collections.Generic.IDictionary<object, object> extra = info.Items;
            // A null Items dictionary or an absent key both yield a null status.
            if (extra != null && extra.TryGetValue(HttpStatusCodeKey, out object value))
            {
                // Unboxed directly, so any non-HttpStatusCode value stored under this key makes
                // the cast throw InvalidCastException.
                return (global::System.Net.HttpStatusCode)value;
            }
            return default(global::System.Nullable<global::System.Net.HttpStatusCode>);
        }

        public static ExceptionBuilder<TException> WithHttpStatusCode<TException>(this ExceptionBuilder<TException> info,
            HttpStatusCode statusCode) where TException : global::System.Exception
        {
            info.WithItem(HttpStatusCodeKey, statusCode);
            return info;
        }

        public static ExceptionExtraInfo WithHttpStatusCode(this ExceptionExtraInfo info,
            HttpStatusCode statusCode)
        {
            if (info.Items == null)
            {
                // Created lazily so the first write works when no dictionary exists; later writes
                // overwrite the status through the indexer.
                info.Items = new global::System.Collections.Generic.Dictionary<object, object>();
            }
            info.Items[HttpStatusCodeKey] = statusCode;
            return info;
        }
    }
}
