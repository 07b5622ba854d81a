namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's structure by faces StartupModule registers.
/// </summary>
internal class TreeFaceStructureService : ITreeStructureService
{
}
