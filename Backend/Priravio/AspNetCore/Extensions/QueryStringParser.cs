/*
 * Splits a full URL or a bare query string into URL-decoded name/value pairs.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text.RegularExpressions;

namespace Priravio.AspNetCore.Extensions
{
    class QueryStringParser
    {
        public static NameValueCollection ParseQueryString(string query)
        {
            var result = new NameValueCollection();
            if (query.Contains("?"))
            {
                // Only the text after the first '?' is kept, so a full URL and a bare query parse
                // the same way.
                query = query.Substring(query.IndexOf('?') + 1);
            }
            var pairs = Regex.Split(query, @"&");
            for (int i = 0; i < pairs.Length; i++)
            {
                // At most two parts keeps later '=' in the value: a=x=y gives name a, value x=y; b
                // gives b with an empty value; an empty query gives one empty name.
                var parts = pairs[i].Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                {
                    // Add keeps repeated names, so a=1&a=2 stores both values under a.
                    result.Add(WebUtility.UrlDecode(parts[0]), WebUtility.UrlDecode(parts[1]));
                }
                else
                {
                    result.Add(WebUtility.UrlDecode(parts[0]), string.Empty);
                }
            }
            return result;
        }
    }
}
