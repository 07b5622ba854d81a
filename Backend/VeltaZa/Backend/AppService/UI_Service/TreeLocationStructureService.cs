namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by locations StartupModule registers.
/// </summary>
internal class TreeLocationStructureService : ITreeStructureService
{
}
