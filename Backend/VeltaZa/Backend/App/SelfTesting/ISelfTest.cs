namespace VeltaZa.Backend.App.SelfTesting;

/// <summary>
/// A self-test StartupModule registers (StorageSelfTest, NetworkSelfTest).
/// </summary>
internal interface ISelfTest
{
}
