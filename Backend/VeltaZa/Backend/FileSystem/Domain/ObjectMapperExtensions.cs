namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// <c>mapper.Map(source).To(destination)</c>: maps a source into an object already made.
/// </summary>
internal static class ObjectMapperExtensions
{
    public static ObjectMapping<TSource> Map<TSource>(this IObjectMapper mapper, TSource source) => new(mapper, source);
}
