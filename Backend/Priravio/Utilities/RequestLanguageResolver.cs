/*
 * Chooses a request's culture by gathering the requested language tags and handing them to
 * CultureEvaluator for the given global localization type.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Primitives;

using Priravio.Globalization;
namespace Priravio.Utilities
{
	internal class RequestLanguageResolver
	{
		public static Culture ResolveCulture (HttpRequest request, LocalizationManager lm, Type globalLocalizationType)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}
			if (lm == null)
			{
				throw new ArgumentNullException(nameof(lm));
			}
			if (globalLocalizationType == null)
			{
				throw new ArgumentNullException(nameof(globalLocalizationType));
			}
			string[] languages = GetRequestedLanguages(request);
			return CultureEvaluator.EvaluateGlobalLocalizationType(lm, globalLocalizationType, languages);
		}

		public static string[] GetRequestedLanguages (HttpRequest request)
		{
			StringValues acceptLanguage = request.Headers["Accept-Language"];
			string language = request.Query["!lang"].ToString();
			// The "!lang" query value wins over the "!lang" cookie, and an empty value counts as
			// absent. With neither, the raw Accept-Language values are returned.
			if (string.IsNullOrEmpty(language))
			{
				if (!request.Cookies.TryGetValue("!lang", out string? cookieLanguage) || string.IsNullOrEmpty(cookieLanguage))
				{
					return acceptLanguage.ToArray();
				}
				language = cookieLanguage;
			}
			// When an override is set and any Accept-Language header exists, only the override is
			// returned. Without the header, the override is passed through Prepend with an empty
			// list.
			if (acceptLanguage.Count > 0)
			{
				return new string[1]
				{
					language
				};
			}
			return CultureEvaluator.Prepend(acceptLanguage.ToArray(), language);
		}
	}
}
