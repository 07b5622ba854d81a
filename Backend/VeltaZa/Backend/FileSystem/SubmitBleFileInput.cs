namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file to register from a BLE device.
/// </summary>
public class SubmitBleFileInput
{
}
