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
            global::System.Collections.Generic.IDictionary<object, object> extra = info.eval_b();
            if (extra != null && extra.TryGetValue(HttpStatusCodeKey, out object value))
            {
                return (global::System.Net.HttpStatusCode)value;
            }
            return default(global::System.Nullable<global::System.Net.HttpStatusCode>);
        }

        public static gh_eval_yw<TException> WithHttpStatusCode<TException>(this gh_eval_yw<TException> info,
            HttpStatusCode statusCode) where TException : global::System.Exception
        {
            info.eval_c(HttpStatusCodeKey, statusCode);
            return info;
        }

        public static ExceptionExtraInfo WithHttpStatusCode(this ExceptionExtraInfo info,
            HttpStatusCode statusCode)
        {
            if (info.eval_b() == null)
            {
                info.eval_a(new global::System.Collections.Generic.Dictionary<object, object>());
            }
            ((global::System.Collections.Generic.IDictionary<object, object>)(info.eval_b()))[HttpStatusCodeKey] = statusCode;
            return info;
        }
    }
}
