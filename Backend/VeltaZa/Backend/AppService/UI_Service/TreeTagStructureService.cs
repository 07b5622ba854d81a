namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by tags StartupModule registers.
/// </summary>
internal class TreeTagStructureService : ITreeStructureService
{
}
