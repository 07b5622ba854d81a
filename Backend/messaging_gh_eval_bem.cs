/*
 * Wraps a cancellation token so tight loops can poll for cancellation cheaply. The constructor
 * registers a callback that sets a shared flag, and the cooldown property reads that flag first,
 * only consulting the token once per batch of calls. Direct checks and the throwing helper read
 * the token every time. Dispose releases the registration.
 */
using System;
using System.Threading;

internal class CancellationMonitor : IDisposable
{
    public readonly CancellationToken cancellationToken;
    private readonly int tickFrequency;
    private int ticks;
    private bool hasCancelled;
    private readonly string? operationName;
    private readonly CancellationTokenRegistration registration;

    public CancellationMonitor(CancellationToken cancellationToken, string? operationName = null, int tickFrequency = 50)
    {
        this.cancellationToken = cancellationToken;
        this.operationName = operationName;
        this.tickFrequency = tickFrequency;
        ticks = 0;
        hasCancelled = false;
        // If the token is already cancelled, Register runs the callback at once, so the flag
        // starts true.
        registration = cancellationToken.Register(OnCancellationRequested);
    }

    public CancellationMonitor(CancellationTokenSource cancellationTokenSource, string? operationName = null, int tickFrequency = 50)
        : this(cancellationTokenSource.Token, operationName, tickFrequency)
    {
    }

    private void OnCancellationRequested()
    {
        Volatile.Write(ref hasCancelled, true);
    }

    public bool hasBeenRequestedToCancelAtCooldown
    {
        get
        {
            if (hasCancelled)
                return true;

            // With the default frequency of 50, calls where ticks is 0 through 49 return false, so
            // the 51st call reads the token and restarts the counter.
            if (ticks++ < tickFrequency)
                return false;

            ticks = 0;
            return hasCancelled = cancellationToken.IsCancellationRequested;
        }
    }

    public bool hasBeenRequestedToCancel
    {
        get
        {
            return cancellationToken.IsCancellationRequested;
        }
    }

    public void ThrowIfCancellationRequested()
    {
        if (!hasBeenRequestedToCancel)
            return;

        if (operationName != null)
            throw new OperationCanceledException($"'{operationName}' operation cancelled");

        throw new OperationCanceledException();
    }

    public static implicit operator CancellationToken(CancellationMonitor monitor)
    {
        return monitor.cancellationToken;
    }

    /// <summary>
    /// Each conversion builds a new monitor with its own registration, which stays until that
    /// monitor is disposed.
    /// </summary>
    public static implicit operator CancellationMonitor(CancellationToken cancellationToken)
    {
        return new CancellationMonitor(cancellationToken);
    }

    public static implicit operator CancellationMonitor(CancellationTokenSource cancellationTokenSource)
    {
        return new CancellationMonitor(cancellationTokenSource.Token);
    }

    public void Dispose()
    {
        registration.Dispose();
    }
}
