namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by timeline StartupModule registers.
/// </summary>
internal class TreeTimelineStructureService : ITreeStructureService
{
}
