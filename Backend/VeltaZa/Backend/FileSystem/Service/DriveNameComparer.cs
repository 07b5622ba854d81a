/*
 * Treats two DriveInfo values as equal when their Name strings match exactly, so two nulls also
 * count as equal.
 */
using System.Collections.Generic;
using System.IO;

namespace VeltaZa.Backend.FileSystem.Service;

internal class DriveNameComparer : IEqualityComparer<DriveInfo>
{
    public bool Equals(DriveInfo? x, DriveInfo? y)
    {
        string? name = x?.Name;
        return name == y?.Name;
    }

    public int GetHashCode(DriveInfo obj)
    {
        // The hash comes from Name alone, so drives that compare equal hash alike.
        return obj.Name.GetHashCode();
    }
}
