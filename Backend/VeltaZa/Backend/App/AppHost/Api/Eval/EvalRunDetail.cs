/*
 * Adds a base URL, per-scenario progress and logs to the run summary; lists start empty.
 */
using VeltaZa.Backend.App.Modules.SelfTest;

namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalRunDetail : EvalRunSummary
{
    public string BaseUrl { get; set; } = default!;
    public List<SelfTestScenarioInfoProgressUpdate> Scenarios { get; set; } = [];
    public List<EvalLogEntry> Logs { get; set; } = [];
}
