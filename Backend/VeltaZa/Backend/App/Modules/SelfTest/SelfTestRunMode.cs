namespace VeltaZa.Backend.App.Modules.SelfTest;

/// <summary>
/// Where a self-test run's scenarios call: the running back end itself, or a back end started for the run.
/// </summary>
internal enum SelfTestRunMode
{
    Live = 0,
    Isolated = 1,
}
