/*
 * Keeps the recycle bin folder name as a shared constant.
 */
namespace VeltaZa.FileSystem
{
    internal class FileCrawlerConstants
    {
        public const string RecycleBinFolderName = "$RECYCLE.BIN";
    }
}
