/*
 * Holds an execution device type, set through the constructor or an object initializer.
 */
namespace VeltaZa.Backend.AI;

public class ExecutionDeviceInfo
{
    public ExecutionDeviceInfo(ExecutionDeviceType type)
    {
        Type= type;
    }

    public ExecutionDeviceType Type { get; init; }
}
