/*
 * Holds an index directory path, optionally paired with a tag string by the derived class; both
 * values can be changed after construction, and the debugger view shows only the path.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 索引目录
    /// </summary>
    [DebuggerDisplay("Directory = {Directory}")]
    class IndexDirectoryInfo
    {
        public IndexDirectoryInfo(string directory)
        {
            Directory = directory;
        }

        public string Directory { get; set; }
    }

    /// <summary>
    /// 带标记的索引目录
    /// </summary>
    class TaggedIndexDirectoryInfo : IndexDirectoryInfo
    {
        public TaggedIndexDirectoryInfo(string directory, string tag) : base(directory)
        {
            Tag = tag;
        }

        public string Tag { get; set; }
    }
}
