using IFilterTextReader;

namespace VeltaZa.ContentExtract.IFilter;

/// <summary>
/// 通过 IFilter 提取文件文本
/// </summary>
internal static class IFilterExtractor
{
    /// <summary>
    /// 读取文件的全部文本，无法读取时返回 null
    /// </summary>
    public static string? GetContentFromGumbo(FileInfo file)
    {
        using var reader = GetTextReader(file.FullName, file.Extension);
        return reader?.ReadToEnd();
    }

    static TextReader? GetTextReader(string file, string extension)
    {
        try
        {
            return new FilterReader(file, extension, new FilterReaderOptions
            {
                DisableEmbeddedContent = false,
                IncludeProperties = false
            });
        }
        catch (Exception)
        {
            return null;
        }
    }
}
