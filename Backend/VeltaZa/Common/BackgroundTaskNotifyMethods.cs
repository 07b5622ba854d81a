/*
 * Holds the default hub method name used for task alive notifications.
 */
namespace VeltaZa.Common;

internal class BackgroundTaskNotifyMethods
{
    public const string BackgroundTaskNotifyAlive = nameof(BackgroundTaskNotifyAlive);

    public BackgroundTaskNotifyMethods()
    {
    }
}
