/*
 * Builds service status values. The Normal and Blocked factories stamp UpdatedAt from Clock.Now(),
 * and Blocked also keeps a status code and text. Clone copies the status, code, text and
 * UpdatedAt, so a copy keeps the original time and does not refresh it.
 */
namespace VeltaZa.Backend.FileSystem;

internal class ServiceState : StateBase<ServiceStatus>
{
    public static ServiceState Normal()
    {
        return new ServiceState
        {
            Status = ServiceStatus.Normal,
            UpdatedAt = Clock.Now()
        };
    }

    public static ServiceState Blocked(string statusCode, string statusText)
    {
        return new ServiceState
        {
            Status = ServiceStatus.Blocked,
            StatusCode = statusCode,
            StatusText = statusText,
            UpdatedAt = Clock.Now()
        };
    }

    public ServiceState Clone()
    {
        return new ServiceState
        {
            Status = Status,
            StatusCode = StatusCode,
            StatusText = StatusText,
            UpdatedAt = UpdatedAt
        };
    }
}
