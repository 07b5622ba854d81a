/*
 * Keeps process-wide runtime settings in static members. A backend port override and a
 * process-exit suppression flag are stored as untyped entries in one shared dictionary, and their
 * getters turn those entries back into typed values. The SuppressProcessExit and
 * MachineInformation properties are separate fields that are not read from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Threading.Channels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Priravio.Core.Diagnostics;

namespace Priravio.Core;

internal static class ApplicationRuntime {
    private const string BackendPortOverrideKey = "ApplicationRuntime.BackendPortOverride";
    private const string SuppressProcessExitKey = "ApplicationRuntime.SuppressProcessExit";

    public static bool SuppressProcessExit {
        get => field;
        set;
    } = false;

    public static ApplicationMachineInformation MachineInformation {
        get => field;
        set;
    } = ApplicationMachineInformation.Default;

    /// <summary>
    /// Values are untyped so that an entry may hold either a typed value or a string; the Get
    /// methods below accept both forms.
    /// </summary>
    public static Dictionary<string, object?> AppDomainData { get; } = new();

    public static void SetBackendPort(int port) => AppDomainData[BackendPortOverrideKey] = port;

    public static int? GetBackendPort() {
        var value = AppDomainData.TryGetValue(BackendPortOverrideKey, out var rawValue) ? rawValue : null;
        // An int is returned as is, and a string goes through int.TryParse, so "8080" gives 8080.
        // An entry such as "abc", a missing key or any other type gives null.
        return value switch {
            null => null,
            int port => port,
            string raw when int.TryParse(raw, out var parsedPort) => parsedPort,
            _ => null
        };
    }

    public static void ClearBackendPort() => AppDomainData.Remove(BackendPortOverrideKey);

    public static void SetSuppressProcessExit(bool suppressed) => AppDomainData[SuppressProcessExitKey] = suppressed;

    public static bool GetSuppressProcessExit() {
        var value = AppDomainData.TryGetValue(SuppressProcessExitKey, out var rawValue) ? rawValue : null;
        // A missing key, a string that bool.TryParse rejects (such as "yes") or any other type
        // gives false. "True" or "false" in any letter case parses.
        return value switch {
            bool suppressed => suppressed,
            string raw when bool.TryParse(raw, out var parsedValue) => parsedValue,
            _ => false
        };
    }

    public static void ClearSuppressProcessExit() => AppDomainData.Remove(SuppressProcessExitKey);

    /// <summary>
    /// This is a case-insensitive prefix test against the Users and Documents And Settings folders
    /// under installBaseDirectory. Any candidate path that begins with either combined path counts.
    /// </summary>
    private static bool IsWithinApplicationDirectory(string candidatePath, string installBaseDirectory) {
        return candidatePath.StartsWith(Path.Combine(installBaseDirectory, "Users"), StringComparison.OrdinalIgnoreCase) ||
               candidatePath.StartsWith(Path.Combine(installBaseDirectory, "Documents And Settings"), StringComparison.OrdinalIgnoreCase);
    }
}
