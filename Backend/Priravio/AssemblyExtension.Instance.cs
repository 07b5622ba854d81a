/*
 * Loads assemblies by name through Assembly.Load and caches each result under the key it was
 * requested with. Lookups read a plain dictionary snapshot, while Add writes to a concurrent
 * dictionary and then swaps in a fresh copy. A missing file becomes AssemblyNotFoundException, or
 * null when throwIfNotFound is false; any other failure becomes AssemblyLoadException.
 */
using Priravio.Reflection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace Priravio;

internal static class AssemblyExtension
{
    /// <summary>
    /// Master store of cached assemblies; on a duplicate key TryAdd keeps the first entry.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Assembly> Bridge = new ConcurrentDictionary<string, Assembly>();

    /// <summary>
    /// Snapshot of Bridge read by the Load methods; it is replaced as a whole, never changed in
    /// place.
    /// </summary>
    private static Dictionary<string, Assembly> _instances = new Dictionary<string, Assembly>();

    /// <summary>
    /// The file path only serves as the referencing name in error messages; the assembly is still
    /// resolved by name, not read from the file.
    /// </summary>
    public static Assembly Load(this string assemblyString, FileInfo file)
        => Load(assemblyString, file.FullName, true);

    public static Assembly Load(this AssemblyName asmName, string referencedAssemblyName = null, bool throwIfNotFound = true)
    {
        if (asmName == null)
        {
            throw new ArgumentNullException(nameof(asmName));
        }
        // Cached under the full display name, so an entry added by the string overload under a
        // short name is not found here.
        var name = asmName.FullName;
        if (_instances.TryGetValue(name, out var asm))
        {
            return asm;
        }
        try
        {
            asm = LoadSimple(name);
            Add(name, asm);
            return asm;
        }
        catch (FileNotFoundException fe)
        {
            if (throwIfNotFound)
            {
                // A message is built only when a referencing name is given; otherwise null is
                // passed.
                throw new AssemblyNotFoundException(name, referencedAssemblyName == null ? null : @$"Error load assembly '{name}', assembly file not found. (referenced by '{referencedAssemblyName}')");
            }
            return null;
        }
        catch (Exception e)
        {
            throw new AssemblyLoadException(name, referencedAssemblyName == null ? null : @$"Error load assembly '{name}', {e.Message} (referenced by '{referencedAssemblyName}')", e);
        }
    }

    public static Assembly Load(this string assemblyString, string referencedAssemblyName = null, bool throwIfNotFound = true)
    {
        if (assemblyString is null)
        {
            throw new ArgumentNullException(nameof(assemblyString));
        }
        if (_instances.TryGetValue(assemblyString, out var asm))
        {
            return asm;
        }
        try
        {
            asm = LoadSimple(assemblyString);
            Add(assemblyString, asm);
            return asm;
        }
        catch (FileNotFoundException fe)
        {
            if (throwIfNotFound)
            {
                throw new AssemblyNotFoundException(assemblyString, referencedAssemblyName == null ? null : @$"Error load assembly '{assemblyString}', assembly file not found,{fe.Message} . (referenced by '{referencedAssemblyName}')", fe);
            }
            return null;
        }
        catch (Exception e)
        {
            throw new AssemblyLoadException(assemblyString, referencedAssemblyName == null ? null : @$"Error load assembly '{assemblyString}', {e.Message} (referenced by '{referencedAssemblyName}')", e);
        }
    }

    /// <summary>
    /// Skips the cache and the exception wrapping.
    /// </summary>
    public static Assembly LoadSimple(this string assemblyString)
        => Assembly.Load(assemblyString);

    public static Assembly LoadSimple(this AssemblyName asmName)
        => Assembly.Load(asmName);

    private static void Add(string assemblyName, Assembly asm)
    {
        Bridge.TryAdd(assemblyName, asm);
        // Every add copies the whole store, so its cost grows with the number of cached
        // assemblies.
        _instances = new Dictionary<string, Assembly>(Bridge);
    }
}
