/*
 * Discovers extension types in plugin folders, wraps each in an ExtensionDescriptor, links every
 * descriptor to the descriptors it depends on, and returns them in dependency order.
 * DefaultExtensions drives the flow: TryDefaultExtensions calls FindExtensions to scan the
 * integrated folder under the application base and the optional user folder, then
 * ConfigureExtensions resolves dependencies, and SortExtensions orders the result. The static
 * UserExtensionDirectory is shared state that FindExtensions reads, so SetBaseDirectory has to be
 * called before discovery for the user folder to be scanned. Loading an extension also registers
 * an AssemblyResolve handler on the current AppDomain.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

using Priravio.Extensions;

using System.Collections;
using System.Collections.Immutable;
using System.Reflection;

namespace Priravio.Extensions;

using static System.IO.Directory;
using static System.IO.Path;

internal class ExtensionManager
{
    /// <summary>
    /// 상대 경로
    /// </summary>
    public const string RelativeBasePath = "App_Data/Resource/";

    public List<ExtensionDescriptor>? DefaultExtensions(IServiceCollection services, Type? type = null)
    {
        if (services is null) throw new ArgumentNullException(nameof(services));

        var extensions = TryDefaultExtensions(services, type);

        // A null list from discovery is returned as is, without sorting.
        if (extensions is not null)
        {
            extensions = SortExtensions(extensions, type);
        }

        return extensions;
    }

    private List<ExtensionDescriptor>? TryDefaultExtensions(IServiceCollection services, Type? type = null)
    {
        var extensions = FindExtensions(services, type);

        if (extensions is null)
        {
            return null;
        }

        ConfigureExtensions(extensions);

        // Returns a new list built from the configured descriptors.
        return extensions.ToList();
    }

    protected virtual List<ExtensionDescriptor>? FindExtensions(IServiceCollection services, Type? moduleType = null)
    {
        var logger = services.GetLogger();

        // For example, a base directory of /app/ gives /app/App_Data/Resource/Extensions.
        string baseDirectory = Combine(AppDomain.CurrentDomain.BaseDirectory, RelativeBasePath, "Extensions");
        logger.LogInformation(
            "[Extensions] Loading from Integrated Directory: {ResourceBaseDir}", baseDirectory);

        ExtensionResources.SetBaseDirectory("");
        var extensionType = typeof(IExtension);

        // When a module type is given, its declared dependencies seed the collection, and the
        // types found in the folders are added to them; otherwise the collection starts as an
        // empty HashSet.
        var availableModules = moduleType is null
            ? new HashSet<Type>()
            : moduleType.GetDependExtensions(logger);

        var rootDir = new DirectoryInfo(baseDirectory);
        bool baseDirectoryExists = rootDir.Exists;
        if (baseDirectoryExists)
        {
            foreach (var item in FindExtensionDirs(rootDir, extensionType))
            {
                availableModules.Add(item);
            }
        }

        {
            // 외부 디렉터리도 확인
            var userExtensionDirectory = UserExtensionDirectory;
            logger.LogInformation(
                "[Extensions] Loading from UserExtension Directory: {UserExtensionDirectory}",
                UserExtensionDirectory);

            // The user folder is optional and is skipped when it is unset or does not exist.
            if (userExtensionDirectory is not null && Directory.Exists(userExtensionDirectory))
            {
                var userExtensionDir = new DirectoryInfo(userExtensionDirectory);
                foreach (var item in FindExtensionDirs(userExtensionDir, extensionType))
                {
                    availableModules.Add(item);
                }
            }
        }

        logger.LogInformation(
            "[Extensions] Found {Count} extensions\r\n\t{ExtNames}", availableModules.Count,
            availableModules.Select(e => e.Assembly.GetName().Name));

        // One descriptor is created per discovered type, using the default isJustSomeBucket value
        // of false.
        var result = new List<ExtensionDescriptor>(availableModules.Count);

        foreach (var availableModule in availableModules)
        {
            result.Add(CreateExtension(availableModule));
        }

        return result;
    }

    /// <summary>
    /// A lazy iterator that expects each subfolder to follow the layout
    /// &lt;folder&gt;/backend/&lt;folder&gt;.dll, for example Foo/backend/Foo.dll. Assemblies load
    /// only as the caller enumerates, and subfolders without that DLL are skipped.
    /// </summary>
    static IEnumerable<Type> FindExtensionDirs(DirectoryInfo workDir, Type extensionType, Action<string, Exception>? fnFailExtension = null)
    {
        foreach (var eachExtDir in workDir.GetDirectories())
        {
            var dllPath = Combine(eachExtDir.FullName, "backend", eachExtDir.Name + ".dll");
            if (!File.Exists(dllPath))
            {
                // 없으면 넘어감
                continue;
            }

            string extDir = GetDirectoryName(dllPath)!;
            // Lets the extension's own dependent assemblies load from its backend folder by simple
            // name. The handler is removed only when loading fails; after a successful load it
            // stays registered.
            ResolveEventHandler eventHandler = (_, args) =>
            {
                var assemblyName = new AssemblyName(args.Name);
                var name = assemblyName.Name;
                var assemblyPath = Combine(extDir, name + ".dll");
                if (File.Exists(assemblyPath))
                {
                    return Assembly.LoadFile(assemblyPath);
                }

                return null;
            };
            AppDomain.CurrentDomain.AssemblyResolve += eventHandler;
            Exception? excExtInit = null;
            Assembly? extensionAssembly = null;
            try { extensionAssembly = Assembly.LoadFile(dllPath); } catch (Exception exc) { excExtInit = exc; }
            if (excExtInit is not null)
            {
                AppDomain.CurrentDomain.AssemblyResolve -= eventHandler;
                // With a failure callback the folder is reported and skipped; FindExtensions
                // passes none, so any load failure there aborts discovery with a wrapping
                // exception.
                if (fnFailExtension is not null)
                {
                    fnFailExtension(dllPath, excExtInit);
                    continue;
                }
                throw new Exception($"FailedLoadExtension '{dllPath}' {excExtInit.Message}", excExtInit);
            }

            // Takes the first exported non-abstract class that implements IExtension; assemblies
            // with no such class yield nothing.
            var extensionImplType = extensionAssembly!.ExportedTypes.FirstOrDefault(t => extensionType.IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            if (extensionImplType is null)
            {
                continue;
            }

            yield return extensionImplType;
        }
    }

    protected virtual void ConfigureExtensions(List<ExtensionDescriptor> extensions)
    {
        foreach (var extension in extensions)
        {
            LoadExtensions(extensions, extension);
        }
    }

    protected virtual List<ExtensionDescriptor> SortExtensions(List<ExtensionDescriptor> extensions, Type? type)
    {
        var sortedExtensions = extensions.SortByDependencies(e => e.Type, false);

        if (type != null)
        {
            // The requested module type is moved to the last position so it comes after every
            // other extension.
            sortedExtensions.MoveItem(e => e.Type == type, extensions.Count - 1);
        }

        return sortedExtensions;
    }

    protected virtual ExtensionDescriptor CreateExtension(Type extensionType, bool isJustSomeBucket = false)
    {
        return new ExtensionDescriptor(extensionType, isJustSomeBucket);
    }

    protected virtual Priravio.Extensions.IExtension CreateExtensionInstance(ServiceProvider serviceProvider,
        IServiceCollection services, Type extensionType)
    {
        // Resolves the instance from the built provider and registers that same object as a
        // singleton in the service collection.
        var extInstance = (Priravio.Extensions.IExtension)serviceProvider.GetRequiredService(extensionType);
        services.AddSingleton(extensionType, extInstance);

        return extInstance;
    }

    protected virtual void LoadExtensions(List<ExtensionDescriptor> extensions, ExtensionDescriptor extension)
    {
        // Each declared dependency must be among the discovered descriptors; otherwise an
        // ExtensionException names both types.
        var dependExtensions = extension.Type.GetDependExtensions();
        foreach (var dependExtension in dependExtensions)
        {
            var dependModule = extensions.FirstOrDefault(it => it.Type == dependExtension);
            if (dependModule == null)
                throw new ExtensionException(
                    $"Could not find a depended module {dependExtension.AssemblyQualifiedName} for {extension.Type.AssemblyQualifiedName}");

            extension.AddDependency(dependModule);
        }
    }

    /// <summary>
    /// Sets the user folder that FindExtensions scans in addition to the integrated folder.
    /// </summary>
    public static void SetBaseDirectory(string baseDir)
    {
        UserExtensionDirectory = baseDir;
    }

    /// <summary>
    /// get user extension directory
    /// </summary>
    public static string? UserExtensionDirectory { get; set; }
}
