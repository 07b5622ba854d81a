namespace VeltaZa.Backend.App.SelfTesting;

/// <summary>
/// The self-test reporter StartupModule registers.
/// </summary>
internal class SelfTestReporter
{
}
