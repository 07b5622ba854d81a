using System;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>Resolves a service of a task's scope.</summary>
internal static class ServiceLocator
{
    public static T Get<T>(IServiceProvider services) => services.GetRequiredService<T>();
}
