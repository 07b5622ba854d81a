/*
 * Exposes whether AI is enabled, an optional device id, the current AISetting and change
 * subscriptions.
 */
using System;
using VeltaZa.Backend.AI;

internal interface IAISettingProvider
{
    bool IsEnabled { get; }

    int? GetDeviceId();

    AISetting GetSetting();

    IDisposable Subscribe(Action<SettingChange<AISetting>> handler);
}
