using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace VeltaZa.Backend.Application.Startup;

internal static class AssemblyAutoLoader
{
    private static readonly List<Assembly> s_loaded = new();

    public static IReadOnlyList<Assembly> LoadedAssemblies => s_loaded;

    public static IReadOnlyList<Assembly> LoadFromDir(string directory)
    {
        var assemblies = new List<Assembly>();
        if (!Directory.Exists(directory))
        {
            return assemblies;
        }

        foreach (var file in Directory.GetFiles(directory, "*.dll"))
        {
            var name = AssemblyName.GetAssemblyName(file);
            var loaded = AssemblyLoadContext.Default.Assemblies.FirstOrDefault(x => AssemblyName.ReferenceMatchesDefinition(x.GetName(), name));
            assemblies.Add(loaded ?? AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.GetFullPath(file)));
        }

        s_loaded.AddRange(assemblies.Except(s_loaded));
        return assemblies;
    }
}
