namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Unpacks the semantic model from its archive (<c>models/SemanticFeature/v1.zip</c>) when its folder is incomplete. The
/// ONNX runtime itself ships with the program, so nothing else needs loading; without an archive nothing is done (the
/// semantic indexing skips a program with no model).
/// </summary>
internal class UnzipService : IUnzipService
{
    public void EnsureLoaded()
    {
        var files = new SemanticModelFiles();
        if (!files.IsComplete() && File.Exists(files.ArchivePath))
        {
            files.Restore(null);
        }
    }
}
