namespace Priravio.Startup.Init;

/// <summary>
/// Parameters a service is configured with before it is initialized.
/// </summary>
internal abstract class InitParameters {
}
