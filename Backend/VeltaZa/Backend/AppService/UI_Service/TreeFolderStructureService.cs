namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by folders StartupModule registers.
/// </summary>
internal class TreeFolderStructureService : ITreeStructureService
{
}
