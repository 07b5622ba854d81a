namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic model the program uses (the default one).
/// </summary>
internal class SemanticModel
{
    public static readonly SemanticModel Default = new();
}
