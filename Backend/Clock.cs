/// <summary>
/// The time (its callers read nothing of it yet).
/// </summary>
internal class Clock : IClock
{
}
