namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// A source to map (<see cref="ObjectMapperExtensions.Map{TSource}"/>) into the destination given to <see cref="To{TDestination}"/>.
/// </summary>
internal readonly struct ObjectMapping<TSource>(IObjectMapper mapper, TSource source)
{
    public TDestination To<TDestination>(TDestination destination) => mapper.Map(source, destination);
}
