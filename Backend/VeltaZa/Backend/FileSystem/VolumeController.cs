/*
 * Serves the volume list over HTTP: GetVolumes takes the Volumes array from the VolumeService's
 * current state and passes it through the base class's Wrap and ToActionResult to build the
 * response.
 */
using System.Collections.Immutable;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.FileSystem;

[ApiController]
[Route("api/Volume/[action]")]
internal class VolumeController : ResultControllerBase
{
    private readonly VolumeService _volumeService;

    /// <summary>
    /// The public constructor resolves VolumeService from the container. It then hands off to the
    /// internal constructor, which accepts the service directly.
    /// </summary>
    public VolumeController(IServiceProvider serviceProvider) : this(serviceProvider, serviceProvider.GetRequiredService<VolumeService>())
    {
    }

    internal VolumeController(IServiceProvider serviceProvider, VolumeService volumeService) : base(serviceProvider)
    {
        _volumeService = volumeService;
    }

    public IActionResult GetVolumes()
    {
        ImmutableArray<VolumeInfo> volumes = _volumeService.GetState().Volumes;

        return base.Wrap(volumes).ToActionResult();
    }
}
