namespace VeltaZa.Backend.Startup.Abstractions
{
    /// <summary>
    /// A performance mode chosen for the back end.
    /// </summary>
    internal class PerformanceMode
    {
        public PerformanceMode(PerformanceModeModel model)
        {
            Mode = model.Mode;
        }

        public PerformanceModes Mode { get; }

        public PerformanceModeModel ToModel()
        {
            return new PerformanceModeModel { Mode = Mode };
        }
    }
}
