/*
 * Rewrites a URL's query string so a page-number parameter and, optionally, a page-size parameter
 * carry given values. Each parameter is found by a regex matching the name followed by '&', by the
 * end of the string, or by '=' and its value up to the next '&'; each match becomes name=value,
 * and when none is found the pair is appended after '?' or '&'. The names "page" and "pageSize"
 * use fixed regexes, while other names get regexes built on demand and kept in a shared, locked
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Priravio.Web.Mvc.Routing
{
	internal static class UrlHelperExtensions
	{
		#region Helper

		private static readonly Regex RegexPage = new Regex("(?<page>page)&|(?<page>page)$|(?<page>page)=([^&])*",
			RegexOptions.Compiled);

		private static readonly Regex RegexPageSize = new Regex("(?<pageSize>pageSize)&|(?<pageSize>pageSize)$|(?<pageSize>pageSize)=([^&])*",
			RegexOptions.Compiled);

		private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

		/// <summary>
		/// Shared across calls and threads, so it is only read or written under a lock; keyed by
		/// the raw parameter name.
		/// </summary>
		private static readonly Dictionary<String, Regex> Cache = new Dictionary<string, Regex>(10);

		#endregion

		public static String ResolveUrl(String url, String pageName, String pageSizeName, Int32 pageNumber, Int32 pageSize = -1)
		{
			String uri;

			if (String.IsNullOrEmpty(pageName))
			{
				uri = ResolvePageNumber(url, pageNumber);
			}
			else if (pageName == "page")
			{
				uri = ResolvePageNumber(url, pageNumber);
			}
			else
			{
				uri = ResolveUrl(url, pageName, pageNumber, null);
			}

			// A page size below 1, such as the default -1, leaves the page-size parameter out.
			if (pageSize < 1)
			{
				return uri;
			}

			if (String.IsNullOrEmpty(pageSizeName))
			{
				return ResolvePageSize(uri, pageSize);
			}
			else if (pageSizeName == "pageSize")
			{
				return ResolvePageSize(uri, pageSize);
			}
			else
			{
				return ResolveUrl(uri, pageSizeName, pageSize, null);
			}
		}

		public static String ResolvePaginationUrl(String url, Int32 pageNumber, Int32 pageSize = -1)
		{
			return ResolveUrl(url, pageNumber, pageSize);
		}

		public static String ResolveUrl(String url, Int32 pageNumber, Int32 pageSize = -1)
		{
			String uri = ResolvePageNumber(url, pageNumber);
			if (pageSize < 1)
			{
				return uri;
			}

			return ResolvePageSize(uri, pageSize);
		}

		private static String ResolvePageNumber(String url, Int32 pageNumber)
		{
			Boolean flag = false;
			// Invariant culture keeps the digits plain whatever the current thread culture is.
			String val = pageNumber.ToString(Culture);
			string result = RegexPage.Replace(url,
				match =>
				{
					flag = true;
					return "page=" + val;
				});
			if (!flag)
			{
				// For example /list?x=1 becomes /list?x=1&page=2, and /list becomes /list?page=2.
				result += (result.IndexOf('?') == -1) ? "?page=" : "&page=";
				result += val;
			}

			return result;
		}

		private static String ResolvePageSize(String url, Int32 pageSize)
		{
			Boolean flag = false;
			String val = pageSize.ToString(Culture);
			string result = RegexPageSize.Replace(url,
				match =>
				{
					flag = true;
					return "pageSize=" + val;
				});
			if (!flag)
			{
				result += (result.IndexOf('?') == -1) ? "?pageSize=" : "&pageSize=";
				result += val;
			}

			return result;
		}

		private static String ResolveUrl(String url, String name, Int32 value, Regex regex)
		{
			string result = null;

			#region Regex

			{
				lock (Cache)
				{
				if (regex == null &&
					!Cache.TryGetValue(name, out regex)
				)
				{
					// Escaping the name keeps characters such as '.' or '[' literal inside the
					// pattern.
					regex = new Regex(String.Format("(?<name>{0})&|(?<name>{0})$|(?<name>{0})=([^&])*", Regex.Escape(name)), RegexOptions.Compiled);
					try
					{
						// Once more than 1000 names are stored the whole cache is emptied rather
						// than evicting single entries.
						if (Cache.Count > 1000) { Cache.Clear(); }
						Cache[name] = regex;
					}
					catch { }
				}
				}
			}

			#endregion

			Boolean flag = false;
			String page = name;
			String val = value.ToString(Culture);

			result = regex.Replace(url,
				match =>
				{
					flag = true;
					return String.Concat(page, "=" + val);
				});

			if (!flag)
			{
				String _str = (url.IndexOf('?') == -1) ? String.Format("?{0}=", page) : String.Format("&{0}=", page);

				result += _str;
				result += val;
			}

			return result;
		}
	}
}
