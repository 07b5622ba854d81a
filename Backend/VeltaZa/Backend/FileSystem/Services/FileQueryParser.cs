/*
 * Decides which file types take part in content search: Text, Document and Pdf do, and any other
 * value returns false.
 */
namespace VeltaZa.Backend.FileSystem.Services;

internal static class FileTypeExtensions
{
    public static bool IsSearchable(this FileType fileType)
    {
        switch (fileType)
        {
            case FileType.Text:
            case FileType.Document:
            case FileType.Pdf:
                return true;
            default:
                return false;
        }
    }
}
