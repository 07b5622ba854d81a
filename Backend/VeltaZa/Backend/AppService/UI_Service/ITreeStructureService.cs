namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// A structure of the tree (visible concepts, folders, tags, faces, timeline, locations) StartupModule registers.
/// </summary>
internal interface ITreeStructureService
{
}
