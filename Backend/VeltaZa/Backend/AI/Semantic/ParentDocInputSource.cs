namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Where the parent document's input comes from (BGEM3.ParentDocInputSource).
/// </summary>
internal enum ParentDocInputSource
{
    eval_a,
}
