using System.Linq;
using System.Reflection;
using AutoMapper;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The maps of <see cref="MapFromAttribute"/>: for every type of the assembly marked with it, a map from the given
/// type into the marked one. AutoMapper's configuration takes the profiles of the assembly.
/// </summary>
internal class MapFromProfile : Profile
{
    public MapFromProfile()
    {
        var types = typeof(MapFromProfile).Assembly.GetTypes();
        foreach (var destination in types)
        {
            foreach (var attribute in destination.GetCustomAttributes<MapFromAttribute>(false))
            {
                CreateMap(attribute.SourceType, destination);
            }
        }
    }
}
