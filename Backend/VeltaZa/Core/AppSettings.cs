namespace VeltaZa.Core;

/// <summary>
/// The program's settings as the modules resolve them from the container (registered by <see cref="VeltaZa.Backend.BackendModule"/>).
/// </summary>
internal class AppSettings
{
}
