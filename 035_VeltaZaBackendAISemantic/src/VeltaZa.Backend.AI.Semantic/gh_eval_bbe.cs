namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Where the parent document's input comes from (BGEM3.ParentDocInputSource).
/// </summary>
internal enum gh_eval_bbe
{
    eval_a,
}
