/// <summary>
/// Creates objects by type name through reflection, using each type's public parameterless
/// constructor. Types are looked up in the entry assembly, in loaded assemblies, in the type's own
/// assembly, or in an assembly loaded from a file path.
/// </summary>
internal class InstanceCreator
{
    public static object CreateInstance(string typeName)
    {
        // The entry assembly can be null, hence "?.". On a miss, the loop below tries each loaded
        // assembly in order, and the first match wins. Null means no assembly knows the name.
        object result = System.Reflection.Assembly.GetEntryAssembly()?.CreateInstance(typeName);
        if (result == null)
        {
            System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
            int index = 0;
            while (index < assemblies.Length)
            {
                if ((result = assemblies[index].CreateInstance(typeName)) != null)
                {
                    break;
                }
                index++;
            }
            return result;
        }
        return result;
    }

    public static object CreateInstance(System.Type type)
    {
        return System.Reflection.IntrospectionExtensions.GetTypeInfo(type).Assembly.CreateInstance(type.FullName);
    }

    public static object CreateInstance(System.Type type, string assemblyPath)
    {
        // Loads the assembly at assemblyPath and creates the type with type's full name from it,
        // which can differ from type itself.
        return System.Reflection.Assembly.LoadFrom(assemblyPath).CreateInstance(type.FullName);
    }

    public static System.Type LoadType(string assemblyPath, string typeName)
    {
        // Assembly.GetType returns null when typeName is not found in the loaded assembly.
        return System.Reflection.Assembly.LoadFrom(assemblyPath).GetType(typeName);
    }
}
