/// <summary>
/// Finds .dll and .exe files under a directory, loads each into the default load context, and reads
/// an assembly's types even when some of them fail to load. LoadAssemblies builds the whole list at
/// once, so any single load failure throws before a list is returned. The extension match is
/// case-sensitive, so a file ending ".DLL" is skipped.
/// </summary>
internal static class AssemblyScanner
{
    public static System.Collections.Generic.List<System.Reflection.Assembly> LoadAssemblies(string directory, System.IO.SearchOption searchOption) => System.Linq.Enumerable.ToList<System.Reflection.Assembly>(System.Linq.Enumerable.Select<string, System.Reflection.Assembly>(AssemblyScanner.EnumerateAssemblyFiles(directory, searchOption), new System.Func<string, System.Reflection.Assembly>(System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath)));

    public static System.Collections.Generic.IEnumerable<string> EnumerateAssemblyFiles(string directory, System.IO.SearchOption searchOption) => System.Linq.Enumerable.Where<string>(System.IO.Directory.EnumerateFiles(directory, "*.*", searchOption), path =>
   {
       if (!path.EndsWith(".dll"))
           return path.EndsWith(".exe");
       return true;
   });

    public static System.Collections.Generic.IReadOnlyList<System.Type> GetLoadableTypes(System.Reflection.Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (System.Reflection.ReflectionTypeLoadException ex)
        {
            // Types that failed to load appear as null entries in the exception's array, so only
            // the types that did load are kept.
            return System.Linq.Enumerable.Where<System.Type>(ex.Types, t => t != null).ToArray<System.Type>();
        }
    }
}
