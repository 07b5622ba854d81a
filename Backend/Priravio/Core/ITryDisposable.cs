namespace Priravio.Core;

/// <summary>
/// A service StartupModule registers as one that may be disposed (StartupInitializerService).
/// </summary>
internal interface ITryDisposable
{
}
