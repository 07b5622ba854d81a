#nullable disable
internal class MainHubState
{
    public gh_eval_axl[] DataSources { get; set; }
    public bool IsAllCompleted { get; set; }
    public bool IsCleaningOrOptimizing { get; set; }
    public bool IsChangeScanProcessing { get; set; }
    public bool IsUsnSupported { get; set; }
}
