/*
 * Groups an opened file's path with its FileStream and an integer index.
 */
using System.IO;

namespace VeltaZa.Backend
{
    /// <summary>
    /// 已打开的文件。
    /// </summary>
    internal class OpenFile
    {
        public string FilePath { get; set; }

        public FileStream Stream { get; set; }

        public int Index { get; set; }
    }
}
