namespace VeltaZa.Backend.AI;

/// <summary>
/// Finds the devices AI inference can run on and tests them with a trial inference.
/// </summary>
internal interface IDeviceEval
{
    /// <summary>The devices; with <paramref name="runTest"/>, each tested.</summary>
    DeviceEvalReport AvailableDevice(bool runTest);

    /// <summary>The devices, each tested; none when the machine has no GPU.</summary>
    DeviceEvalReport? TestAvailableDevice();

    /// <summary>The devices, each tested, and the best of them.</summary>
    DeviceEvalReport TestBestDevice();

    /// <summary>The GPU <paramref name="deviceId"/>, tested.</summary>
    DeviceEvalResult2.Gpu GetDeviceInfo(int deviceId);
}
