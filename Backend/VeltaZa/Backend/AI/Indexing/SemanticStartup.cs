namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// What the semantic indexing module runs once the program's services are built (nothing more than the module's registrations).
/// </summary>
internal static class SemanticStartup
{
    public static void Run(IServiceProvider serviceProvider)
    {
    }
}
