using Microsoft.Extensions.Configuration;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 文件预览/下载允许的路径（配置 FileSystem:AllowedPaths；FileSystem:ValidatePath=false 时不检查）
/// </summary>
internal class FileSystemSettingService
{
    private readonly string[] allowedPaths;

    public FileSystemSettingService(IConfiguration configuration)
    {
        IsValidPath = configuration.GetValue("FileSystem:ValidatePath", true);
        allowedPaths = (configuration.GetSection("FileSystem:AllowedPaths").Get<string[]>() ?? Array.Empty<string>())
            .Where(p => !string.IsNullOrWhiteSpace(p))
            .Select(p => Path.TrimEndingDirectorySeparator(Path.GetFullPath(p)))
            .ToArray();
    }

    public bool IsValidPath { get; }

    public bool IsValidPathValue(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return false;
        }

        var fullPath = Path.GetFullPath(path);
        var comparison = OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return allowedPaths.Any(root =>
            fullPath.StartsWith(Path.EndsInDirectorySeparator(root) ? root : root + Path.DirectorySeparatorChar, comparison) || string.Equals(fullPath, root, comparison));
    }
}
