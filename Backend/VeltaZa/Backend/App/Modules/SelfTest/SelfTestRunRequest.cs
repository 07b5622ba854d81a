/*
 * Carries an optional run mode and an optional list of scenario ids.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestRunRequest
{
    public SelfTestRunMode? Mode { get; set; }

    public string[]? ScenarioIds { get; set; }
}
