namespace Priravio.Startup.Init;

/// <summary>
/// A service got when first asked for.
/// </summary>
internal interface ILazy<out T>
{
    T GetValue();
}
