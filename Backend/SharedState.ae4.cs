/*
 * Static holder for an enabled flag and one shared dictionary, created once in the static
 * constructor. GetValues hands out that same instance, and it is not synchronized.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.IO;

internal static class SharedState
{
    static bool enabled;
    static readonly Dictionary<string, object> values;

    public static bool IsEnabled() => enabled;

    public static void SetEnabled(bool value) => enabled = value;

    static bool IsUserProfilePath(string path, string root)
    {
        // Plain prefix match: with root "C:\", "C:\Users\x" matches, and so does "C:\UsersOld".
        if (path.StartsWith(Path.Combine(root, "Users"), StringComparison.OrdinalIgnoreCase))
            return true;
        return path.StartsWith(Path.Combine(root, "Documents And Settings"), StringComparison.OrdinalIgnoreCase);
    }

    public static Dictionary<string, object> GetValues() => values;

    static SharedState()
    {
        values = new();
    }
}
