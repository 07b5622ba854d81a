using System.IO.Compression;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;
using VeltaZa.Backend.AI.Semantic.Embedding;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The files of the semantic text model: <c>&lt;program folder&gt;/models/SemanticFeature/v1</c> with <c>model.onnx</c> (or
/// <c>model-big.onnx</c>) and <c>vocab.txt</c>. Incomplete files are restored from the archive <c>v1.zip</c> beside the
/// folder.
/// </summary>
internal class SemanticModelFiles(string directory)
{
    public SemanticModelFiles()
        : this(Path.Combine(AppContext.BaseDirectory, "models", SemanticConstants.Property, "v1"))
    {
    }

    public EmbeddingModelLocation Location { get; } = new(directory);

    public string ArchivePath => Location.Directory.TrimEnd('/', '\\') + ".zip";

    public bool IsComplete() => File.Exists(Location.GetOnnxModelPath()) && File.Exists(Location.GetVocabPath());

    /// <summary>Extracts the model archive into the model folder; <paramref name="progress"/> hears of each file (0 to 1).</summary>
    public void Restore(Action<double> progress)
    {
        if (!File.Exists(ArchivePath))
        {
            throw new BusinessException("SemanticModelNotFound", $"The semantic model is not installed ({Location.Directory}).", null, null, LogLevel.Warning);
        }

        Directory.CreateDirectory(Location.Directory);
        using (var archive = ZipFile.OpenRead(ArchivePath))
        {
            var files = archive.Entries.Where(entry => entry.Name.Length > 0).ToList();
            for (var i = 0; i < files.Count; i++)
            {
                files[i].ExtractToFile(Path.Combine(Location.Directory, files[i].Name), true);
                progress?.Invoke((i + 1) / (double)files.Count);
            }
        }

        if (!IsComplete())
        {
            throw new BusinessException("SemanticModelNotFound", $"The semantic model archive is incomplete ({ArchivePath}).", null, null, LogLevel.Warning);
        }
    }
}
