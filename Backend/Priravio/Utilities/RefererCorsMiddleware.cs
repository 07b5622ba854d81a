/*
 * Sets permissive CORS headers on every response and echoes the Referer's scheme, host and port as
 * the allowed origin. It answers OPTIONS preflight requests itself with 204 and passes every other
 * method to the next delegate.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Priravio.Utilities
{
	internal class RefererCorsMiddleware
	{
		readonly RequestDelegate _next;

		public RefererCorsMiddleware (RequestDelegate next)
		{
			_next = next;
		}

		public Task Invoke (HttpContext context)
		{
			// A missing header becomes an empty string, which TryCreate rejects, so no
			// Allow-Origin header is set.
			string referer = context.Request.Headers["Referer"].ToString();
			if (referer != null && Uri.TryCreate(referer, UriKind.Absolute, out Uri? refererUri))
			{
				int defaultPort = 0;
				string scheme = refererUri.Scheme.ToLowerInvariant();
				if (scheme == "http")
				{
					defaultPort = 80;
				}
				else if (scheme == "https")
				{
					defaultPort = 443;
				}
				if (refererUri.Port != defaultPort)
				{
					context.Response.Headers["Access-Control-Allow-Origin"] = $"{refererUri.Scheme}://{refererUri.Host}:{refererUri.Port}";
				}
				else
				{
					context.Response.Headers["Access-Control-Allow-Origin"] = refererUri.Scheme + "://" + refererUri.Host;
				}
			}
			context.Response.Headers["Access-Control-Allow-Headers"] = "*";
			context.Response.Headers["Access-Control-Allow-Methods"] = "*";
			context.Response.Headers["Access-Control-Allow-Credentials"] = "true";
			if (context.Request.Method == "OPTIONS")
			{
				context.Response.StatusCode = 204;
				return Task.CompletedTask;
			}
			return _next(context);
		}
	}
}
