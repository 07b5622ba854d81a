namespace VeltaZa.Backend.Common;

/// <summary>
/// 线程安全的限流器：每个时间窗口最多放行一批（BatchSize）单位
/// </summary>
interface IThreadSafeThrottleHelper
{
    int BatchSize { get; }

    int ConsumedCount { get; }

    void Reset();

    bool TryWait(int units = 1);

    AvailableResult CalculateAvailable(int requestedUnits = 1);

    void ChangeBatchSize(int newBatchSize);
}
