/*
 * Extension methods that convert crawler results, file records and DTOs into the related info,
 * failure and status types.
 */
using System.IO;

namespace VeltaZa.FileSystem
{
    internal static class DataMapperExtensions
    {
        public static FilePopedInfo MapToPopedInfo(this FilePopResult result)
        {
            return new FilePopedInfo(result.Path, result.Extension);
        }

        /// <summary>
        /// The failure carries only the last error message and is null when the record has no
        /// LastError.
        /// </summary>
        public static FilePopFailure MapToFailure(this FileCrawlerFileRecord file)
        {
            return new FilePopFailure()
            {
                LastErrorMessage = GetLastErrorMessage(file),
            };
        }

        /// <summary>
        /// Pairs the DTO, seen through IFileCrawlerFile, with its own Status.
        /// </summary>
        public static FileCrawlerFileStatusDTO MapToFileStatus(this FileCrawlerFileDTO file)
        {
            return new FileCrawlerFileStatusDTO((IFileCrawlerFile)file, file.Status);
        }

        /// <summary>
        /// Builds a DTO from the file system entry and passes null for both string arguments.
        /// </summary>
        public static FileCrawlerFileDTO MapToFileDTO(this FileSystemInfo fileSystemInfo)
        {
            return new FileCrawlerFileDTO(fileSystemInfo, (string)null, (string)null);
        }

        /// <summary>
        /// Returns null when the record has no LastError. Otherwise it returns the message of
        /// LastError.LastException.
        /// </summary>
        public static string GetLastErrorMessage(FileCrawlerFileRecord file)
        {
            var lastError = file.LastError;
            if (lastError is null)
                return null;

            return lastError.LastException.Message;
        }
    }
}
