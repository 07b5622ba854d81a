namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by visible concepts StartupModule registers.
/// </summary>
internal class TreeVisibleConceptTreeStructureService : ITreeStructureService
{
}
