namespace VeltaZa.Backend.App.Modules.SelfTest;

/// <summary>
/// The state of a self-test run.
/// </summary>
internal enum SelfTestRunStatus
{
    Pending = 0,
    Running = 1,
    Succeeded = 2,
    Failed = 3,
}
