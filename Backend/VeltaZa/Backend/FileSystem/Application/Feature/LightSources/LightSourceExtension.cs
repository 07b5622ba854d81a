/*
 * Maps a domain Source onto two contract shapes by copying properties one to one. The expanded
 * shape also carries the option JSON and the built-in flag. It starts with empty consumer and
 * filter collections, which callers fill themselves.
 */
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Contracts.Model;
using VeltaZa.Backend.FileSystem.Contracts.ValueObjects;
using VeltaZa.Backend.FileSystem.Domain.Model;

namespace VeltaZa.Backend.FileSystem.Application.Feature.LightSources;

public static class LightSourceExtension
{
    /// <summary>
    /// Copies only the seven summary fields. OptionJson and IsBuiltIn are not carried, so use the
    /// expanded mapping when those are needed.
    /// </summary>
    public static LightSource ToLightSource(this Source source)
    {
        return new LightSource()
        {
            Id = source.Id,
            Type = source.Type,
            Name = source.Name,
            Description = source.Description,
            SecondsBetweenFileEvents = source.SecondsBetweenFileEvents,
            IsEnable = source.IsEnable,
            Detail = source.Detail
        };
    }

    public static ExpandedLightSource ToExpandedLightSource(this Source source)
    {
        // Consumers and filters are set to new empty collections rather than read from the source,
        // so a result from this method never lists any until a caller adds them.
        return new ExpandedLightSource
        {
            Id = source.Id,
            Type = source.Type,
            Name = source.Name,
            Description = source.Description,
            SecondsBetweenFileEvents = source.SecondsBetweenFileEvents,
            IsEnable = source.IsEnable,
            Detail = source.Detail,
            SourceOperateConsumers = [],
            Filters = [],
            OptionJson = source.OptionJson,
            IsBuiltIn = source.IsBuiltIn
        };
    }
}
