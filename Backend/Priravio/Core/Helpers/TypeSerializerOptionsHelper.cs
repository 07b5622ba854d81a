/*
 * Builds a new JSON serializer options object from an existing one, removing selected converters
 * and appending others, so the caller's options keep their own converter list.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Priravio.Core.Helpers;

public static class TypeSerializerOptionsHelper
{
    public static JsonSerializerOptions GetOptions(JsonSerializerOptions options, JsonConverter converter,
                                                   params JsonConverter[] converters)
    {
        // The == test on JsonConverter compares references, so only this exact converter instance
        // is excluded, not other instances of its type.
        return GetOptions(options, it => it == converter, converters);
    }

    public static JsonSerializerOptions GetOptions(JsonSerializerOptions options,
                                                   Func<JsonConverter, bool> converterExcludeFunc,
                                                   params JsonConverter[] converters)
    {
        // Mutating a copy leaves the source options unchanged, even after they have been used to
        // serialize.
        var newOptions = new JsonSerializerOptions(options);
        newOptions.Converters.RemoveAll(converterExcludeFunc);
        newOptions.Converters.AddRangeIfNotContains(converters);
        return newOptions;
    }
}
