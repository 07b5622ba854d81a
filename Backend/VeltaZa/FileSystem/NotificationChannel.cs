namespace VeltaZa.FileSystem;

/// <summary>
/// Where a notification goes (<see cref="INotificationSender"/>). Nothing in the program sends one: the enum has no member
/// its callers use.
/// </summary>
internal enum NotificationChannel
{
}
