namespace VeltaZa.Backend.App.Modules.SelfTest;

/// <summary>
/// The state of one step of a self-test scenario.
/// </summary>
internal enum SelfTestStepStatus
{
    Running = 0,
    Succeeded = 1,
    Failed = 2,
}
