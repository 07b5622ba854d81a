/*
 * Wraps one partition executable with its slot and tracks three flags: flushed, hung and disposed.
 * Flush dispatches the handler at most once per cycle and is refused while the partition is hung
 * or disposed. SetHang and UnsetHang toggle the hang flag and notify the executable. Reset clears
 * the flushed flag, re-registers with the slot and resets the executable, but is refused while
 * hung. Dispose tears down the executable and the slot once.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;


#region [Class] ConsumerPartition<T0>

[DebuggerDisplay("Index={Index}, IsHang = {IsHang}, HasFlushed = {HasFlushed}, IsDisposed = {IsDisposed}, Slot={Slot}")]
internal class ConsumerPartition<T0> : IDisposable where T0 : IConsumerPartitionExecutable
{
    private readonly int _innerIndex;
    public readonly T0 ConsumerPartitionExecutable;
    public readonly ConsumerPartitionManager Slot;
    private bool _flushed;

    // Whether the partition is hang
    private volatile bool _isHang;
    private bool _isDisposed;

    public ConsumerPartition(T0 consumerPartitionExecutable, ConsumerPartitionManager slot,
        int innerIndex)
    {
        _innerIndex = innerIndex;
        ConsumerPartitionExecutable = consumerPartitionExecutable;
        Slot = slot;
    }

    /// <summary>
    /// Sequence number
    /// </summary>
    public int Index => _innerIndex;

    public bool HasFlushed => _flushed;

    public bool IsHang => _isHang;

    public bool IsDisposed => _isDisposed;

    public Task Flush()
    {
        // Checks run in order: disposed, then already flushed, then hung, so a disposed partition
        // always reports disposal first.
        if (_isDisposed) throw new ObjectDisposedException(GetType().FullName, $"Consumer partition[{Index}] is Disposed, could not flush.");

        if (_flushed) throw new InvalidOperationException($"Consumer partition[{Index}] has already been flushed.");

        if (_isHang) throw new InvalidOperationException($"Consumer partition[{Index}] is Hang, could not flush.");

        // The flag is set before dispatching, so a second Flush throws even while the first
        // dispatch is still running, until Reset clears it.
        _flushed = true;

        return ConsumerPartitionExecutable.DispatchHandlerAsync();
    }

    public void SetHang()
    {
        // The flag is set before the executable is notified, so a Flush called during the callback
        // is already refused.
        _isHang = true;
        ConsumerPartitionExecutable.OnPartitionHang();
    }

    public void UnsetHang()
    {
        _isHang = false;
        ConsumerPartitionExecutable.OnPartitionUnHang();
    }

    /// <summary>
    /// Releases the partition to be routable again
    /// </summary>
    public void Reset()
    {
        // Callers must call UnsetHang before Reset.
        if (IsHang) throw new ConsumerPartitionStateException("Partition could not reset, still running in long-worker mode", this);

        _flushed = false;
        Slot.RegisterPartition();
        ConsumerPartitionExecutable.Reset();
    }

    public async Task WaitConsumePartitionGracelyAsync()
    {
        await ConsumerPartitionExecutable.WaitConsumePartitionGracelyAsync();
    }

    public void Dispose()
    {
        // Repeated calls return early, so the executable and slot are disposed only once.
        if (_isDisposed) return;

        ConsumerPartitionExecutable.Dispose();
        Slot.Dispose();

        _isDisposed = true;
    }
}

#endregion
