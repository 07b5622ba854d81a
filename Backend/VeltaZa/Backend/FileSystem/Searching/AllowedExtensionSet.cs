using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Searching;

/// <summary>
/// Represents a set of allowed file extensions.
/// </summary>
[System.Diagnostics.DebuggerDisplay("AllowExtensions = {AllowExtensions}")]
internal class AllowedExtensionSet : IEnumerable<string>
{
    private readonly string[] _extensions;
    private readonly HashSet<string> _extensionSet;

    public AllowedExtensionSet(IEnumerable<string> extensions)
    {
        // With null input both fields stay null. IsMatch then returns false, Count is 0,
        // ExtensionSet is null and enumeration yields nothing.
        if (extensions != null)
        {
            // Distinct is case-sensitive, so "txt" and "TXT" both stay in the array. Blank and
            // whitespace-only entries are dropped.
            _extensions = extensions.Where(extension => !string.IsNullOrWhiteSpace(extension)).Distinct().Select(extension => extension).ToArray();
            _extensionSet = new HashSet<string>(_extensions, StringComparer.OrdinalIgnoreCase);
        }
    }

    public HashSet<string> ExtensionSet
    {
        get
        {
            return _extensionSet;
        }
    }

    /// <summary>
    /// Determines whether the specified extension matches any of the allowed extensions (case-insensitive).
    /// </summary>
    /// <param name="extension">The extension to compare.</param>
    /// <returns><c>true</c> if the specified extension matches; otherwise, <c>false</c>.</returns>
    public bool IsMatch(string extension)
    {
        if (_extensions == null || _extensions.Length == 0)
        {
            return false;
        }

        for (var index = 0; index < _extensions.Length; index++)
        {
            // A null extension throws here whenever the set has entries.
            if (extension.Equals(_extensions[index], StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determines whether a span of characters matches any of the allowed extensions (case-insensitive).
    /// </summary>
    public bool IsMatch(ReadOnlySpan<char> extension)
    {
        if (_extensions == null || _extensions.Length == 0)
        {
            return false;
        }

        for (var index = 0; index < _extensions.Length; index++)
        {
            // Blank entries were filtered out, so an empty span never matches.
            if (MemoryExtensions.Equals(extension, MemoryExtensions.AsSpan(_extensions[index]), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the number of extensions.
    /// </summary>
    /// <value>System.Int32.</value>
    public int Count
    {
        get
        {
            // This counts the array, which may hold case variants. For example, {"txt","TXT"}
            // gives Count 2 while ExtensionSet holds 1 entry.
            return _extensions?.Length ?? 0;
        }
    }

    /// <summary>
    /// Gets the enumerator.
    /// </summary>
    /// <returns>IEnumerator&lt;System.String&gt;.</returns>
    public IEnumerator<string> GetEnumerator()
    {
        // This enumerates the case-insensitive set, so case variants appear once, unlike Count.
        if (ExtensionSet == null)
        {
            return new List<string>().GetEnumerator();
        }

        return ExtensionSet.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
    /// <filterpriority>2</filterpriority>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
