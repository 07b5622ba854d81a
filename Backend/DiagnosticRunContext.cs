/// <summary>
/// The run an IDiagnosticScenarioRunner runs a scenario in.
/// </summary>
internal class DiagnosticRunContext
{
}
