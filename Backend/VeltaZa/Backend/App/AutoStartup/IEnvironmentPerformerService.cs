namespace VeltaZa.Backend.App.AutoStartup;

/// <summary>
/// The environment performer of the auto-startup (AutoMapperProfile keeps one).
/// </summary>
internal interface IEnvironmentPerformerService
{
}
