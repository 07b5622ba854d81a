/*
 * Loads assemblies by name through Assembly.Load and caches each result under the exact key it was
 * requested with. Lookups read a plain Dictionary snapshot without locking. Each successful load
 * adds to a ConcurrentDictionary and then publishes a fresh copy of it as the new snapshot, so a
 * reader never sees a dictionary while it is being changed. A missing file becomes
 * AssemblyNotFoundException, or null when throwOnError is false. Any other failure becomes
 * AssemblyLoadException. Messages carry a "referenced by" detail only when a referrer is given.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Priravio.Reflection;

internal static class AssemblyLoader
{

    /// <summary>
    /// Master store behind the snapshot. TryAdd keeps the first assembly stored for a key if two
    /// threads load the same key at once.
    /// </summary>
    private static readonly ConcurrentDictionary<string, Assembly> s_loadedAssemblies;

    /// <summary>
    /// Not readonly because AddToCache swaps it for a new copy. A published instance is never
    /// modified, which is what lets lookups skip locking.
    /// </summary>
    private static Dictionary<string, Assembly> s_assemblySnapshot;

    /// <summary>
    /// Uses the file's full path only as referrer text in error messages.
    /// </summary>
    public static Assembly Load(string assemblyString, FileInfo referencedBy)
    {
        return Load(assemblyString, referencedBy.FullName);
    }

    public static Assembly Load(AssemblyName asmName, string referencedBy = null, bool throwOnError = true)
    {
        if (asmName == null)
        {
            throw new ArgumentNullException("asmName");
        }
        string fullName = asmName.FullName;
        // Keyed by FullName, while the string overload keys by the raw request string. The same
        // assembly asked for under different spellings therefore gets separate entries.
        if (s_assemblySnapshot.TryGetValue(fullName, out Assembly cached))
        {
            return cached;
        }
        Assembly result;
        try
        {
            // Loads by the FullName string rather than the AssemblyName object, so the cache key
            // and the load request always match.
            Assembly assembly = LoadAssembly(fullName);
            AddToCache(fullName, assembly);
            result = assembly;
        }
        catch (FileNotFoundException)
        {
            if (throwOnError)
            {
                // With no referrer the message is null and the exception supplies its own text.
                throw new AssemblyNotFoundException(fullName, (referencedBy == null) ? null : ("Error load assembly '" + fullName + "', assembly file not found. (referenced by '" + referencedBy + "')"));
            }
            result = null;
        }
        catch (Exception e)
        {
            string message;
            if (referencedBy != null)
            {
                message = "Error load assembly '" + fullName + "', " + e.Message + " (referenced by '" + referencedBy + "')";
            }
            else
            {
                message = null;
            }
            // Also reached for non-file failures such as a bad image or a malformed name. These
            // are never suppressed by throwOnError.
            throw new AssemblyLoadException(fullName, message, e);
        }
        return result;
    }

    public static Assembly Load(string assemblyString, string referencedBy = null, bool throwOnError = true)
    {
        if (assemblyString == null)
        {
            throw new ArgumentNullException("assemblyString");
        }
        if (s_assemblySnapshot.TryGetValue(assemblyString, out Assembly cached))
        {
            return cached;
        }
        Assembly result;
        try
        {
            Assembly assembly = LoadAssembly(assemblyString);
            AddToCache(assemblyString, assembly);
            result = assembly;
        }
        catch (FileNotFoundException ex)
        {
            if (throwOnError)
            {
                throw new AssemblyNotFoundException(assemblyString, (referencedBy == null) ? null : ("Error load assembly '" + assemblyString + "', assembly file not found," + ex.Message + " . (referenced by '" + referencedBy + "')"), ex);
            }
            result = null;
        }
        catch (Exception ex2)
        {
            string name = assemblyString;
            string message;
            if (referencedBy != null)
            {
                message = "Error load assembly '" + assemblyString + "', " + ex2.Message + " (referenced by '" + referencedBy + "')";
            }
            else
            {
                message = null;
            }
            throw new AssemblyLoadException(name, message, ex2);
        }
        return result;
    }

    public static Assembly LoadAssembly(string assemblyString)
    {
        return Assembly.Load(assemblyString);
    }

    public static Assembly LoadAssembly(AssemblyName assemblyName)
    {
        return Assembly.Load(assemblyName);
    }

    /// <summary>
    /// Copying the whole map on every add makes a load cost O(n). It keeps reads lock-free, and
    /// loads are expected to be rare compared with lookups.
    /// </summary>
    private static void AddToCache(string key, Assembly assembly)
    {
        s_loadedAssemblies.TryAdd(key, assembly);
        s_assemblySnapshot = new Dictionary<string, Assembly>(s_loadedAssemblies);
    }

    static AssemblyLoader()
    {
        s_loadedAssemblies = new ConcurrentDictionary<string, Assembly>();
        s_assemblySnapshot = new Dictionary<string, Assembly>();
    }
}
