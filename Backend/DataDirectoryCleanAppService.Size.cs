using System.IO;
using System.Threading.Tasks;

internal partial class DataDirectoryCleanAppService
{
    /// <summary>
    /// 数据目录大小
    /// </summary>
    public Task<DataDirectorySize> GetDataDirectorySize()
    {
        string dataDirectory = _dataFileManager.Get().StartupOption.DataDirectory;
        return Task.Run(() => new DataDirectorySize { TotalSize = GetDirectorySize(dataDirectory) });
    }

    private static long GetDirectorySize(string directory)
    {
        if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
        {
            return 0;
        }

        long size = 0;
        var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = FileAttributes.ReparsePoint };
        foreach (var file in new DirectoryInfo(directory).EnumerateFiles("*", options))
        {
            try
            {
                size += file.Length;
            }
            catch (IOException)
            {
                /* the file went away while counting */
            }
        }

        return size;
    }
}
