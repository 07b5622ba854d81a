/*
 * File fetch request that reuses the Id and TagNames fields of its base.
 */
namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemFileFetchModel:FileSystemItemContentFetchModel
    {
    }
}
