/*
 * Wraps a gh_eval_be4 session with a batch size that defaults to 50. At construction it takes
 * one-time snapshots of three flags and a pending task from the session. Implicit conversions let
 * a gh_eval_be4, gh_eval_be5 or gh_eval_be0 stand in for this type, and let this type convert back
 * to its session.
 */
using System.Threading;
using System.Threading.Tasks;

internal class gh_eval_be
{
    public readonly gh_eval_be4 a;

    private readonly int _batchSize;

    private int _count;

    private bool _stopped;

    private bool _secondFlag;

    private bool _thirdFlag;

    private Task _pendingTask;

    public gh_eval_be(gh_eval_be4 session, int batchSize = 50)
    {
        a = session;
        _batchSize = batchSize;
        _count = 0;
        // These values are read only once here, so later changes in the session are not reflected.
        _stopped = session.eval_o();
        _secondFlag = session.eval_n();
        _thirdFlag = session.eval_m();
        _pendingTask = session.eval_k();
    }

    public gh_eval_be(gh_eval_be0 source, int batchSize = 50)
        : this(source.eval_ak(), batchSize)
    {
    }

    public gh_eval_be(gh_eval_be5 source, int batchSize = 50)
        : this(source.eval_k(), batchSize)
    {
    }

    /// <summary>
    /// Volatile.Write makes the flag change visible to other threads without being reordered.
    /// </summary>
    private void Stop()
    {
        Volatile.Write(ref _stopped, true);
    }

    /// <summary>
    /// Returns the wrapped session itself.
    /// </summary>
    public static implicit operator gh_eval_be4(gh_eval_be scope)
    {
        return scope.a;
    }

    public static implicit operator gh_eval_be(gh_eval_be5 source)
    {
        return new gh_eval_be(source);
    }

    public static implicit operator gh_eval_be(gh_eval_be4 session)
    {
        return new gh_eval_be(session);
    }

    /// <summary>
    /// Calls eval_ak directly and keeps the default batch size of 50.
    /// </summary>
    public static implicit operator gh_eval_be(gh_eval_be0 source)
    {
        return new gh_eval_be(source.eval_ak());
    }
}
