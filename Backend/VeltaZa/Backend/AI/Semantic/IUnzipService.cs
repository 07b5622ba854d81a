namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The service that unpacks the AI library the semantic model needs.
/// </summary>
internal interface IUnzipService
{
    void EnsureLoaded();
}
