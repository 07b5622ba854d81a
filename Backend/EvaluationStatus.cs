/// <summary>
/// The status of an evaluation (EvaluationResult.Status); eval_c: it failed with an exception.
/// </summary>
internal enum EvaluationStatus
{
    eval_c,
}
