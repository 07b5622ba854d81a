/// <summary>
/// A place taken in a concurrency limiter (what <see cref="IConcurrencyLimiter.Enter"/> answers). Nothing built implements the
/// limiter or reads a member of it; the other first-commit uses of the name (gh_eval_pg.OnRetry, gh_eval_eo.OnSequencePublished)
/// are of files left out.
/// </summary>
internal sealed class ConcurrencySlot
{
}
