/*
 * Gets localizers from the CultureManager by culture and type, and uses CultureLocalizer.Empty
 * when the manager returns null.
 */
using System;

namespace Priravio.Globalization;

internal class LocalizerFactory : ILocalizerFactory
{
	private CultureManager manager;

	public LocalizerFactory(CultureManager manager)
	{
		this.manager = manager;
	}

	public ILocalize CreateLocalizer(Priravio.Globalization.Culture culture, Type type)
	{
		CultureLocalizer localizer = manager.GetLocalizer(culture, type);
		// Localize<T> calls GetString on the result without checking it, so a missing localizer is
		// replaced with Empty here.
		if (localizer == null)
		{
			localizer = CultureLocalizer.Empty;
		}
		return localizer;
	}

	/// <summary>
	/// Uses T only as the type key for CreateLocalizer.
	/// </summary>
	public ILocalize CreateLocalizerInternal<T>(Priravio.Globalization.Culture culture)
	{
		return CreateLocalizer(culture, typeof(T));
	}
}
