namespace VeltaZa.Backend.AI;

public class ExecutionDeviceInfo<THardware> : ExecutionDeviceInfo
{
    public ExecutionDeviceInfo(ExecutionDeviceType type, THardware hardware) : base(type)
    {
        Hardware = hardware;
    }

    public THardware Hardware { get; init; }
}
