/*
 * Extension methods on HttpRequest that classify a request by a marker value and read typed values
 * from the query string. Each classifier checks the query string first and then a header with the
 * same name, so either source can mark a request. The readers walk every value under a key, skip
 * empty ones and return the first that converts. If the key is missing or nothing converts, they
 * fall back to default(T) or 0. The Try variants report success through their return value, while
 * the Get variants fold failure into that default.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

internal static class HttpRequestExtensions
{
  public static bool IsAjaxRequest(this HttpRequest request)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    // A matching query value returns true without consulting the headers.
    if (request.Query["X-Requested-With"] == "XMLHttpRequest")
      return true;
    if (request.Headers == null)
      return false;
    return request.Headers["X-Requested-With"] == "XMLHttpRequest";
  }

  public static bool IsAjaxFormRequest(this HttpRequest request)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    // This uses the same key as the legacy check but a different expected value, so one value
    // satisfies at most one of the two checks.
    if (request.Query["X-Requested-With-Priravio-Ajax-Form"] == "PriravioAjaxForm")
      return true;
    IHeaderDictionary headers = request.Headers;
    if (headers == null)
      return false;
    return headers["X-Requested-With-Priravio-Ajax-Form"] == "PriravioAjaxForm";
  }

  public static bool IsLegacyAjaxFormRequest(this HttpRequest request)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    if (request.Query["X-Requested-With-Priravio-Ajax-Form"] == "LegacyPriravioAjaxForm")
      return true;
    IHeaderDictionary headers = request.Headers;
    if (headers == null)
      return false;
    return headers["X-Requested-With-Priravio-Ajax-Form"] == "LegacyPriravioAjaxForm";
  }

  public static bool TryGetQueryValue<T>(this HttpRequest request, string name, out T value)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    StringValues values;
    if (!request.Query.TryGetValue(name, out values))
    {
      value = default (T);
      return false;
    }
    if (values.Count == 0)
    {
      value = default (T);
      return false;
    }
    // The out parameter must be assigned before the loop, and a failed conversion may leave a
    // value in it, which is why it is reset again after the loop.
    value = default (T);
    // For ?id=&id=abc&id=7 read as int, the empty value is skipped, "abc" fails and 7 is returned.
    for (int index = 0; index < values.Count; ++index)
    {
      if (values[index].Length == 0)
        continue;
      if (DefaultConverter.TryConvert<T>(values[index], out value))
        return true;
    }
    value = default (T);
    return false;
  }

  public static bool TryGetQueryInt32(this HttpRequest request, string name, out int value)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    StringValues values;
    if (!request.Query.TryGetValue(name, out values))
    {
      value = 0;
      return false;
    }
    if (values.Count == 0)
    {
      value = 0;
      return false;
    }
    for (int index = 0; index < values.Count; ++index)
    {
      if (values[index].Length == 0)
        continue;
      // A value such as "12x" fails to parse, and the loop moves on to the next one.
      if (int.TryParse(values[index], out value))
        return true;
    }
    value = 0;
    return false;
  }

  public static T GetQueryValue<T>(this HttpRequest request, string name)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    StringValues values;
    if (!request.Query.TryGetValue(name, out values))
      return default (T);
    if (values.Count == 0)
      return default (T);
    T value = default (T);
    for (int index = 0; index < values.Count; ++index)
    {
      if (values[index].Length == 0)
        continue;
      if (DefaultConverter.TryConvert<T>(values[index], out value))
        return value;
    }
    // A missing key and an unconvertible value both return default(T), which looks the same as a
    // genuine default; TryGetQueryValue tells these cases apart.
    return default (T);
  }

  public static int GetQueryInt32(this HttpRequest request, string name)
  {
    if (request == null)
      throw new ArgumentNullException("request");
    StringValues values;
    if (!request.Query.TryGetValue(name, out values))
      return 0;
    if (values.Count == 0)
      return 0;
    int value = 0;
    for (int index = 0; index < values.Count; ++index)
    {
      if (values[index].Length == 0)
        continue;
      if (int.TryParse(values[index], out value))
        return value;
    }
    // Here 0 covers a missing key, unparseable values and a literal "0" alike.
    return 0;
  }
}
