namespace VeltaZa.Backend.App.SelfTesting;

/// <summary>
/// The storage's self-test StartupModule registers.
/// </summary>
internal class StorageSelfTest : ISelfTest
{
}
