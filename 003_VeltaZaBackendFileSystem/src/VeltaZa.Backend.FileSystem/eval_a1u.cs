using System.Collections.Immutable;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

[ApiController]
[Route("api/Volume/[action]")]
internal class gh_eval_a1u : gh_eval_p6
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
        ImmutableArray<gh_eval_oi> volumes = _volumeService.eval_ap().Volumes;

        return base.a(volumes).a();
    }
}
