/// <summary>
/// The startup status detail IStartupStatusAppService answers.
/// </summary>
internal class StartupStatusDetailDto
{
}
