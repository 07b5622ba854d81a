/*
 * Holds a resolve mode and strategy; Reset returns both to Default.
 */
namespace VeltaZa.Backend;

internal class FileResolveSettings
{
    public ResolveMode Mode;

    public ResolveStrategy Strategy;

    public void Reset()
    {
        Mode = ResolveMode.Default;
        Strategy = ResolveStrategy.Default;
    }
}
