using System;

namespace Priravio.Globalization
{
	/// <summary>
	/// Selects cultures from lists of language entries.
	/// </summary>
	internal class CultureEvaluator
	{
		/// <summary>
		/// Returns the first culture in <paramref name="candidates"/> that <paramref name="lm"/> accepts
		/// for <paramref name="globalLocalizationType"/>.
		/// </summary>
		/// <param name="lm">Matcher deciding whether a culture is accepted.</param>
		/// <param name="globalLocalizationType">Type for which the culture is evaluated.</param>
		/// <param name="candidates">Language entries, optionally followed by <c>;</c> and parameters.</param>
		/// <returns>
		/// The accepted culture, or <see langword="null"/> if <paramref name="candidates"/> is
		/// <see langword="null"/>, empty or holds no accepted culture.
		/// </returns>
		public static Culture EvaluateGlobalLocalizationType(LocalizationMatcher lm, Type globalLocalizationType, string[] candidates)
		{
			if (lm == null)
			{
				throw new ArgumentNullException("lm");
			}

			if (globalLocalizationType == null)
			{
				throw new ArgumentNullException("globalLocalizationType");
			}

			if (candidates == null || candidates.Length == 0)
			{
				return null;
			}

			for (var x = 0; x < candidates.Length; x++)
			{
				string current = EvaluateGlobalLocalizationType(candidates[x]);

				if (string.IsNullOrEmpty(current))
				{
					continue;
				}

				Culture culture;

				try
				{
					culture = Culture.Get(current);
				}
				catch (Exception)
				{
					continue;
				}

				if (EvaluateGlobalLocalizationType(culture, lm, globalLocalizationType))
				{
					return culture;
				}
			}

			return null;
		}

		private static string EvaluateGlobalLocalizationType(string lm)
		{
			for (; ; )
			{
				var x = lm.IndexOf(';');

				if (x == -1)
				{
					break;
				}

				lm = lm.Substring(0, x);
			}

			return lm;
		}

		/// <summary>
		/// Determines whether <paramref name="lm"/> accepts <paramref name="culture"/>
		/// for <paramref name="globalLocalizationType"/>.
		/// </summary>
		/// <param name="culture">Culture to test.</param>
		/// <param name="lm">Matcher deciding whether the culture is accepted.</param>
		/// <param name="globalLocalizationType">Type for which the culture is evaluated.</param>
		public static bool EvaluateGlobalLocalizationType(Culture culture, LocalizationMatcher lm, Type globalLocalizationType)
		{
			if (culture == null)
			{
				throw new ArgumentNullException("culture");
			}

			if (lm == null)
			{
				throw new ArgumentNullException("lm");
			}

			if (globalLocalizationType == null)
			{
				throw new ArgumentNullException("globalLocalizationType");
			}

			return lm.Contains(culture, globalLocalizationType);
		}

		/// <summary>
		/// Returns a new array holding <paramref name="value"/> followed by the items of <paramref name="values"/>.
		/// </summary>
		/// <param name="values">Items to follow; <see langword="null"/> is treated as empty.</param>
		/// <param name="value">Item to put first.</param>
		public static string[] Prepend(string[] values, string value)
		{
			if (values == null || values.Length == 0)
			{
				return new string[] { value };
			}

			string[] result = new string[values.Length + 1];
			result[0] = value;
			Array.Copy(values, 0, result, 1, values.Length);

			return result;
		}
	}
}
