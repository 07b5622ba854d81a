/*
 * Holds an optional float vector as a document feature, with extension methods that read, require
 * or store it on a feature host.
 */
namespace VeltaZa.Backend.FileSearch.Semantic
{
    /// <summary>
    /// Embedding vector attached to a document.
    /// </summary>
    internal sealed class EmbeddingFeature : DocumentFeature, IDisposable
    {
        public IList<float>? Vector { get; set; }

        /// <summary>
        /// Zero when no vector is set, otherwise the list's element count.
        /// </summary>
        public int Dimension => Vector?.Count ?? 0;

        /// <summary>
        /// Disposes only when the list instance itself implements IDisposable; other lists are left
        /// as they are.
        /// </summary>
        public void Dispose() => (Vector as IDisposable)?.Dispose();
    }

    internal static class EmbeddingFeatureExtensions
    {
        public static EmbeddingFeature GetEmbedding(this IFeatureHost host) => host.Feature<EmbeddingFeature>();

        public static EmbeddingFeature RequireEmbedding(this IFeatureHost host) => host.RequireFeature<EmbeddingFeature>();

        public static void SetEmbedding(this IFeatureHost host, EmbeddingFeature embedding) => host.Feature<EmbeddingFeature>(embedding);
    }
}
