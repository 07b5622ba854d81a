/*
 * Configures an AutoMapper map from FreshlastSnapshotOverride onto FreshlastSnapshot that copies a
 * source member only when its value is non-null, so null overrides keep existing values.
 */
using AutoMapper;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.App.AutoStartup;
using VeltaZa.Backend.App.AutoStartup.Model;
using VeltaZa.Backend.Application;

namespace VeltaZa.Backend.App.AutoMapper;

internal class AutoMapperProfile : Profile
{
    private readonly IEnvironmentPerformerService? _environmentPerformer;

    public AutoMapperProfile()
    {
        CreateMap<FreshlastSnapshotOverride, FreshlastSnapshot>()
            .ForAllMembers(o => o.Condition((_, _, m) => m != null));
    }
}
