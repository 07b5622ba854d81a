namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The run of the application a request belongs to: the instance id written in the profile's setting.json.
    /// </summary>
    internal interface IStartupSession
    {
        string AppInstanceId { get; }
    }
}
