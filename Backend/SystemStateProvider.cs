/// <summary>
/// SystemAppService's state provider (SystemStateProvider). Declared nowhere; SystemAppService reads none of it.
/// </summary>
internal class SystemStateProvider
{
}
