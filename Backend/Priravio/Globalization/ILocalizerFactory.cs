using System;

namespace Priravio.Globalization;

internal interface ILocalizerFactory
{
    ILocalize CreateLocalizer(Culture culture, Type type);

    ILocalize CreateLocalizerInternal<T>(Culture culture);
}
