namespace VeltaZa.Backend.App.SelfTesting;

/// <summary>
/// The network's self-test StartupModule registers.
/// </summary>
internal class NetworkSelfTest : ISelfTest
{
}
