using System;
using System.Collections.Specialized;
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
                query = query.Substring(query.IndexOf('?') + 1);
            }
            var pairs = Regex.Split(query, @"&");
            for (int i = 0; i < pairs.Length; i++)
            {
                var parts = Regex.Split(pairs[i], @"=");
                if (parts.Length == 2)
                {
                    result.Add(parts[0], parts[1]);
                }
                else
                {
                    result.Add(parts[0], string.Empty);
                }
            }
            return result;
        }
    }
}
