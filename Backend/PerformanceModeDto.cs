/// <summary>
/// The performance mode IStartupStatusAppService reads and changes.
/// </summary>
internal class PerformanceModeDto
{
}
