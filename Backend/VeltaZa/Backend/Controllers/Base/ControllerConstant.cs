namespace VeltaZa.Backend.Controllers.Base;

/// <summary>
/// Constant
/// </summary>
public class ControllerConstant
{
    /// <summary>
    /// The client
    /// </summary>
    public const string Client = "tz_client";
}
