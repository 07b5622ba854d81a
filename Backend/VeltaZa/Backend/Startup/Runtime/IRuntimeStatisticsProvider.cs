namespace VeltaZa.Backend.Startup.Runtime;

/// <summary>
/// Statistics of the running process.
/// </summary>
public interface IRuntimeStatisticsProvider
{
    RuntimeThreadPressureStatistic GetThreadPressureStatistic();
}
