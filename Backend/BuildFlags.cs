/// <summary>
/// Holds one compile-time switch fixed at false; being const, its value is built into any code that
/// reads it.
/// </summary>
internal class BuildFlags
{
	public const bool Enabled = false;
}
