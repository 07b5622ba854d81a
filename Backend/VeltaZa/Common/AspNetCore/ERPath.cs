namespace VeltaZa.Common.AspNetCore;

/// <summary>
/// The notification pipe's setting, which StartupModule turns on when it is made.
/// </summary>
internal static class ERPath
{
    public static bool NotificationPipeEnvironment { get; private set; }

    public static void NotificationPipeEnvironmentSetVariable(bool value) => NotificationPipeEnvironment = value;
}
