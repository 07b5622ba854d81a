/// <summary>
/// The time.
/// </summary>
internal interface IClock
{
}
