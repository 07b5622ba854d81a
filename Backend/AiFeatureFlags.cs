/// <summary>
/// Exposes Enabled as a compile-time constant set to true.
/// </summary>
internal class AiFeatureFlags {
    public const bool Enabled = true;

    public AiFeatureFlags() {
    }
}
