/*
 * Maps WebPageEntity as an NHibernate subclass stored in table tz_WebPage, with Title, Url and
 * Html as columns and lazy loading turned off.
 */
using FluentNHibernate.Mapping;

namespace VeltaZa.Backend.FileSystem.Areas.WebLoader.Infrastructure;

internal class WebPageEntityMapping : SubclassMap<WebPageEntity>
{
    public WebPageEntityMapping()
    {
        Not.LazyLoad();
        Table("tz_WebPage");

        Map(m => m.Title);
        Map(m => m.Url);
        Map(m => m.Html);
    }
}
