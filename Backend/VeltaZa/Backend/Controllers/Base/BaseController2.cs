/*
 * Adds localized string lookup to a controller: both L overloads read text from one localization
 * source, which is resolved lazily from the session culture (or the default culture when that is
 * null) and then cached for the controller's lifetime.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Priravio.Globalization;

using System;

namespace VeltaZa.Backend.Controllers.Base;

public class BaseController2 : BaseController
{
    private LocalizationSource localizationSource;

    public BaseController2(IServiceProvider provider) : this(provider, provider.GetRequiredService<ILoggerFactory>())
    {
    }

    protected internal BaseController2(IServiceProvider provider, ILoggerFactory loggerFactory) : base(provider, loggerFactory)
    {
    }

    protected string L(string name)
    {
        return GetLocalizationSource().GetString(name);
    }

    protected string L(string name, params object[] args)
    {
        return GetLocalizationSource().GetString(name, args);
    }

    private LocalizationSource GetLocalizationSource()
    {
        var culture = base.Session.Culture ?? Culture.Default;
        // The source is resolved only on first use, so later culture changes are not picked up; a
        // missing source becomes LocalizationSource.Empty.
        if (localizationSource == null)
        {
            localizationSource = Provider.GetRequiredService<LocalizationManager>().GetSource(culture, GetType()) ?? LocalizationSource.Empty;
        }

        return localizationSource;
    }
}
