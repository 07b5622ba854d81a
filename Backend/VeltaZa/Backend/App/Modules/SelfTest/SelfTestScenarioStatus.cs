namespace VeltaZa.Backend.App.Modules.SelfTest;

/// <summary>
/// The state of one scenario of a self-test run.
/// </summary>
internal enum SelfTestScenarioStatus
{
    Pending = 0,
    Running = 1,
    Succeeded = 2,
    Failed = 3,
    Skipped = 4,
}
