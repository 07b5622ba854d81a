/*
 * Works out once where the semantic feature's model and vocabulary files are. Both sit in the "v1"
 * subfolder of the feature's cache directory, and the getters return those stored paths unchanged.
 */
using System.IO;
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.AI.Semantic.TextSpan;

internal class SemanticModelPathProvider(FileSystemOptions options)
{
    public const string SemanticFeature = "SemanticFeature";

    private readonly string _modelPath =
        ResolveModelPath(Path.Combine(options.GetCacheDir(SemanticFeature), "v1"));

    private readonly string _vocabPath =
        Path.Combine(Path.Combine(options.GetCacheDir(SemanticFeature), "v1"), "vocab.txt");

    public string GetModelPath()
    {
        return _modelPath;
    }

    public string GetVocabPath()
    {
        return _vocabPath;
    }

    /// <summary>
    /// Prefers model-big.onnx if it exists when the provider is constructed. Otherwise it returns
    /// the model.onnx path without checking that the file exists.
    /// </summary>
    private static string ResolveModelPath(string modelDir)
    {
        var bigModelPath = Path.Combine(modelDir, "model-big.onnx");

        return File.Exists(bigModelPath) ? bigModelPath : Path.Combine(modelDir, "model.onnx");
    }
}
