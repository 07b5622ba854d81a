/*
 * Resolves paths under an App_Data/Resource folder whose root is computed once, in the static
 * constructor, from the first available base directory.
 */
using System;
using System.IO;
using System.Linq;
using VeltaZa.Backend.Startup;

class ResourcePaths
{
    public const string ResourceFolder = "App_Data/Resource/";

    public static readonly string ResourceRoot;
    public static readonly string SelfCheckRoot;

    static ResourcePaths()
    {
        // Uses the home directory provider first, then the AppDomain base directory, then
        // AppContext.BaseDirectory.
        var root = HomeDirectoryProvider.GetInstance()?.HomeDirectory
            ?? AppDomain.CurrentDomain?.BaseDirectory
            ?? AppContext.BaseDirectory;

        ResourceRoot = Path.Combine(root!, ResourceFolder);
        // ResourceFolder ends in a slash, so Path.Combine adds no second separator before
        // SelfCheckFiles.
        SelfCheckRoot = Path.Combine(ResourceRoot, "SelfCheckFiles");
    }

    /// <summary>
    /// 统一构建资源路径（不拼接目录名）
    /// </summary>
    public static NamedValue CreateRoot()
        => new NamedValue(ResourceRoot);

    /// <summary>
    /// 统一构建资源路径（拼接目录名）
    /// </summary>
    public static string GetPath(string fileRelativePath)
        => Path.Combine(ResourceRoot, fileRelativePath);

    /// <summary>
    /// 统一构建资源路径（父目录 + 文件名）
    /// </summary>
    public static string GetPath(params string[] parts)
        => Path.Combine(new[] { ResourceRoot }.Concat(parts).ToArray());
}
