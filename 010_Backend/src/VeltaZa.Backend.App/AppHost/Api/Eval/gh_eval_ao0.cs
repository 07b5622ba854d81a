namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalRunDetail : EvalRunSummary
{
    public string BaseUrl { get; set; } = default!;
    public List<gh_eval_aox> Scenarios { get; set; } = [];
    public List<EvalLogEntry> Logs { get; set; } = [];
}
