using Priravio.Modularity;

namespace VeltaZa.Backend.App;

/// <summary>
/// The file system's YOLO predictor at the start (no YOLO predictor is in the program; it registers nothing).
/// </summary>
internal class FileSystemStartupPredictYoloStartupModule : PriravioModule
{
}
