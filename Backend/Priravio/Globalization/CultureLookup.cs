/*
 * Picks a culture from names given in order of preference, returning the first one
 * Culture.GetOrNull resolves.
 */
#nullable disable

using System;

namespace Priravio.Globalization
{
	internal class CultureLookup
	{
		public static Culture GetFirstAvailable(params string[] cultureNames)
		{
			if (cultureNames == null)
			{
				throw new ArgumentNullException("cultureNames");
			}
			// Earlier names win, and an empty array or no match at all gives null.
			for (int num = 0; num < cultureNames.Length; num++)
			{
				Culture culture = Culture.GetOrNull(cultureNames[num]);
				if (culture != null)
				{
					return culture;
				}
			}
			return null;
		}
	}
}
