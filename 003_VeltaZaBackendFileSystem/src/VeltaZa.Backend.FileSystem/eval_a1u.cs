using System.Collections.Immutable;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

[ApiController]
[Route("api/Volume/[action]")]
internal class gh_eval_a1u : ResultControllerBase
{
    private readonly gh_eval_a1j _volumeService;

    public gh_eval_a1u(IServiceProvider serviceProvider) : this(serviceProvider, serviceProvider.GetRequiredService<gh_eval_a1j>())
    {
    }

    internal gh_eval_a1u(IServiceProvider serviceProvider, gh_eval_a1j volumeService) : base(serviceProvider)
    {
        _volumeService = volumeService;
    }

    public IActionResult GetVolumes()
    {
        ImmutableArray<VolumeInfo> volumes = _volumeService.eval_ap().Volumes;

        return base.a(volumes).a();
    }
}
