/*
 * Describes one scenario for listing. Id, category and texts must be set at initialization. Live
 * and isolated support default to true, and the recommended and extended flags default to false.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestScenarioInfo
{
    public required string Id { get; init; }
    public required string Category { get; init; }
    public required string DisplayName { get; init; }
    public required string Description { get; init; }
    public bool SupportsLive { get; init; } = true;
    public bool SupportsIsolated { get; init; } = true;
    public bool IsRecommended { get; init; }
    public bool IsExtended { get; init; }
}
