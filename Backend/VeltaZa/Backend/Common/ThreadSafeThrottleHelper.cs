/*
 * Two throttle counters share one contract. Each call to CalculateAvailable adds the requested
 * units to a running count and reports whether the batch limit has been reached or the time window
 * has elapsed. TryWait reduces that report to a bool. Nothing but Reset clears the count or
 * restarts the window, so callers must call it between windows. ThreadSafeThrottleHelper updates
 * the count with Interlocked, while ThreadSafeThrottleHelperCov uses plain field arithmetic;
 * ThrottleOptions supplies the batch size and window, and AvailableResult carries the count and
 * reason back.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.Common;

/// <summary>
/// 线程安全的吞吐量限制器实现
/// </summary>
/// <remarks>
/// 实现说明：
/// 1. 线程安全：使用 Interlocked 操作确保原子性
/// 2. 高性能：使用 Stopwatch 获取高精度时间
/// 3. 资源管理：实现 IDisposable 确保计时器被及时停止
/// </remarks>
sealed class ThreadSafeThrottleHelper : IThreadSafeThrottleHelper, IDisposable
{
    /// <summary>
    /// 每批次处理的元素数量
    /// </summary>
    int _batchSize;

    /// <summary>
    /// 时间窗口大小
    /// </summary>
    readonly TimeSpan _windowSize;

    /// <summary>
    /// 当前窗口已消费的元素数量
    /// </summary>
    int _consumedCount;

    /// <summary>
    /// 高精度计时器
    /// </summary>
    Stopwatch _stopwatch;

    /// <summary>
    /// When true, CalculateAvailable reads _batchSize with Volatile.Read so that a value written by
    /// ChangeBatchSize on another thread is observed; ChangeBatchSize asserts this flag before
    /// writing.
    /// </summary>
    readonly bool _allowChangeBatchSize;

    /// <summary>
    /// Set only by Dispose(true) and checked only by CalculateAvailable; Reset and ChangeBatchSize
    /// do not consult it.
    /// </summary>
    bool _disposed;

    public int BatchSize
    {
        get => _batchSize;
    }

    public int ConsumedCount
    {
        // A volatile read ensures that a count added by another thread's Interlocked.Add is
        // observed rather than a cached value.
        get => Volatile.Read(ref _consumedCount);
    }

    /// <summary>
    /// 初始化线程安全的吞吐量限制器
    /// </summary>
    /// <param name="throttleOptions">批量大小和时间窗口大小</param>
    public ThreadSafeThrottleHelper(ThrottleOptions throttleOptions)
    {
        _batchSize = throttleOptions.BatchSize;
        _windowSize = throttleOptions.WindowSize;
        _stopwatch = new Stopwatch();
        // The first window is timed from construction until the first Reset.
        _stopwatch.Start();
    }

    /// <summary>
    /// 重置限制器状态
    /// </summary>
    /// <remarks>
    /// 此方法会：
    /// 1. 重新启动计时器
    /// 2. 重置已消费计数为 0
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset()
    {
        _stopwatch.Restart();
        // Exchange writes zero atomically with respect to concurrent Interlocked.Add calls in
        // CalculateAvailable.
        Interlocked.Exchange(ref _consumedCount, 0);
    }

    /// <summary>
    /// 尝试消费指定数量的处理单元（非阻塞调用）
    /// </summary>
    /// <param name="units">请求的处理单元数量，默认为 1</param>
    /// <returns>是否需要限流（批次已满或时间窗口已结束）</returns>
    /// <exception cref="ObjectDisposedException">当对象已被释放时抛出</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryWait(int units = 1)
    {
        AvailableResult result = CalculateAvailable(units);
        // True means the caller should throttle, for either reason; false means neither the batch
        // limit nor the window end was hit.
        return result.ThrottleBy != default(AvailableWaitStrategy);
    }

    /// <summary>
    /// 消费处理单元并计算是否需要限流
    /// </summary>
    /// <param name="requestedUnits">请求的处理单元数量</param>
    /// <returns>消费后的计数和限流原因</returns>
    /// <remarks>
    /// 该方法是线程安全的，通过原子操作 Interlocked.Add(ref _consumedCount, units) 
    /// 来累加处理单元，避免多个线程同时修改共享状态
    /// </remarks>
    /// <exception cref="ObjectDisposedException">当对象已被释放时抛出</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public AvailableResult CalculateAvailable(int requestedUnits = 1)
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }

        // The count keeps growing past the batch size. For example, with batch 100, count 95 and a
        // request of 10, the count becomes 105 and the result is WaitWindowFinish with Size 105;
        // later calls keep returning WaitWindowFinish until Reset.
        int newConsumed = Interlocked.Add(ref _consumedCount, requestedUnits);
        int batchSize = _allowChangeBatchSize ? Volatile.Read(ref _batchSize) : _batchSize;
        // The batch check comes first, so when both limits hold the reason reported is
        // WaitWindowFinish.
        if (newConsumed >= batchSize)
        {
            return new AvailableResult(newConsumed, AvailableWaitStrategy.WaitWindowFinish);
        }

        // A zero or negative window disables the time check, leaving only the batch size as a
        // limit.
        if (_windowSize.TotalMilliseconds > 0 && _stopwatch.Elapsed >= _windowSize)
        {
            return new AvailableResult(newConsumed, AvailableWaitStrategy.WaitReset);
        }

        // In the default result ThrottleBy is the enum's zero value and Size is 0, not the current
        // count.
        return default;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    void Dispose(bool disposing)
    {
        // A repeated Dispose returns here, so the stopwatch is stopped only once.
        if (_disposed)
            return;

        if (disposing)
        {
            _stopwatch.Stop();
            _disposed = true;
        }
    }

    public void ChangeBatchSize(int newBatchSize)
    {
        Assertion.Assert(_allowChangeBatchSize, "不允许修改批量大小");
        // Pairs with the Volatile.Read in CalculateAvailable so that other threads see the new
        // size on their next call.
        Volatile.Write(ref _batchSize, newBatchSize);
    }
}

sealed class ThrottleOptions
{
    /// <summary>
    /// 每批次处理的元素数量
    /// </summary>
    public readonly int BatchSize;

    /// <summary>
    /// 时间窗口大小
    /// </summary>
    public readonly TimeSpan WindowSize;

    public ThrottleOptions(int size, TimeSpan windowSize)
    {
        // Only the size is validated; a non-positive window is accepted and turns off the time
        // check.
        if (size <= 0)
            throw new ArgumentOutOfRangeException(nameof(size));

        BatchSize = size;
        WindowSize = windowSize;
    }
}

/// <summary>
/// Follows the same steps as ThreadSafeThrottleHelper, but reads and writes its fields without
/// Interlocked or Volatile; its own remarks limit it to single-threaded use.
/// </summary>
sealed class ThreadSafeThrottleHelperCov : IThreadSafeThrottleHelper, IDisposable
{
    /// <summary>
    /// 每批次处理的元素数量
    /// </summary>
    int _batchSize;

    /// <summary>
    /// 时间窗口大小
    /// </summary>
    readonly TimeSpan _windowSize;

    /// <summary>
    /// 当前窗口已消费的元素数量
    /// </summary>
    int _consumedCount;

    /// <summary>
    /// 高精度计时器
    /// </summary>
    readonly Stopwatch _stopwatch;

    bool _disposed;

    public int BatchSize => _batchSize;

    public int ConsumedCount
    {
        get => _consumedCount;
    }

    public ThreadSafeThrottleHelperCov(ThrottleOptions throttleOptions)
    {
        _batchSize = throttleOptions.BatchSize;
        
        _windowSize = throttleOptions.WindowSize;
        _stopwatch = new Stopwatch();
        _stopwatch.Start();
    }

    /// <summary>
    /// 重置限制器状态
    /// </summary>
    /// <remarks>
    /// 此方法会：
    /// 1. 重新启动计时器
    /// 2. 重置已消费计数为 0
    /// </remarks>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset()
    {
        _stopwatch.Restart();
        _consumedCount = 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryWait(int units = 1)
    {
        AvailableResult result = CalculateAvailable(units);
        if (result.ThrottleBy == default(AvailableWaitStrategy))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 消费处理单元并计算是否需要限流
    /// </summary>
    /// <param name="requestedUnits">请求的处理单元数量</param>
    /// <returns>消费后的计数和限流原因</returns>
    /// <remarks>
    /// 该方法不使用原子操作，仅适用于单线程调用
    /// </remarks>
    /// <exception cref="ObjectDisposedException">当对象已被释放时抛出</exception>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public AvailableResult CalculateAvailable(int requestedUnits = 1)
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }

        // The compound assignment reads, adds and stores as separate steps, and newConsumed
        // receives the stored sum.
        int newConsumed = _consumedCount += requestedUnits;
        if (newConsumed >= _batchSize)
        {
            return new AvailableResult(newConsumed, AvailableWaitStrategy.WaitWindowFinish);
        }

        if (_windowSize.TotalMilliseconds > 0 && _stopwatch.Elapsed >= _windowSize)
        {
            return new AvailableResult(newConsumed, AvailableWaitStrategy.WaitReset);
        }

        return default;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
        {
            _stopwatch.Stop();
            _disposed = true;
        }
    }

    public void ChangeBatchSize(int newBatchSize)
    {
        // Unlike the thread-safe class there is no assertion here; the new size applies from the
        // next CalculateAvailable call.
        _batchSize = newBatchSize;
    }
}

/// <summary>
/// 限流检查结果
/// </summary>
/// <remarks>
/// 该结构体用于从 CalculateAvailable 向 TryWait 传递限流原因和已消费数量
/// </remarks>
[DebuggerDisplay("ThrottleBy={ThrottleBy}, Size={Size}")]
struct AvailableResult
{
    /// <summary>
    /// The zero value of the enum means not throttled, which is what TryWait compares against.
    /// </summary>
    public AvailableWaitStrategy ThrottleBy { get; set; }

    public int Size { get; set; }

    public AvailableResult(int size, AvailableWaitStrategy throttleBy)
    {
        Size = size;
        ThrottleBy = throttleBy;
    }
}
