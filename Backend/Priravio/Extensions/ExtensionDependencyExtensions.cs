using Microsoft.Extensions.Logging;

namespace Priravio.Extensions;

/// <summary>
/// The extensions a type depends on through its [DependsOn] attributes, followed to the end; with a logger, written as a tree.
/// </summary>
internal static class ExtensionDependencyExtensions
{
    public static HashSet<Type> GetDependExtensions(this Type type, ILogger? logger = null)
    {
        var extensionTypes = new HashSet<Type>();
        AddDependExtensions(extensionTypes, type, logger, 0);
        return extensionTypes;
    }

    private static void AddDependExtensions(HashSet<Type> extensionTypes, Type type, ILogger? logger, int depth)
    {
        foreach (var dependedType in AttributeTypeResolver.GetDependedTypes(type))
        {
            if (!extensionTypes.Add(dependedType))
            {
                continue;
            }

            logger?.LogInformation("{Indent}- {FullName}", new string(' ', depth * 2), dependedType.FullName);
            AddDependExtensions(extensionTypes, dependedType, logger, depth + 1);
        }
    }
}
