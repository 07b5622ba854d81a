using System.Reflection;

namespace Priravio.Modularity;

/// <summary>
///     Which types of the modules' assemblies are controllers: every class that derives from the controller base, public or
///     internal (the modules' controllers are internal), and the public controllers MVC itself finds.
/// </summary>
internal static class ModuleStaticman
{
    public static bool IsController<TController>(TypeInfo typeInfo)
        => typeInfo.IsClass && !typeInfo.IsAbstract && !typeInfo.ContainsGenericParameters && typeof(TController).IsAssignableFrom(typeInfo);

    public static bool IsController(TypeInfo typeInfo) => ControllerTypeHelper.IsController(typeInfo);
}
