/// <summary>
/// A scenario an IDiagnosticScenarioRunner lists.
/// </summary>
internal class DiagnosticScenarioInfo
{
}
