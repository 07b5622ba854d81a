namespace VeltaZa.Backend.AI.Windows
{
    /// <summary>
    /// The GPU part of the AI setting: whether the predictors may run on a GPU, and on which one (none: the best one).
    /// </summary>
    public record GpuSetting
    {
        public bool Enabled { get; set; }

        public int? DeviceId { get; set; }
    }
}
