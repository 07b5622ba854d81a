/*
 * One tree level: a depth number whose DefaultValue metadata of 0 matches int's own default, plus
 * an optional list of nodes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemContentTreeNodeLevel
    {
        [DefaultValue( 0 )]
        public int Level { get; set; }
        public List<FileSystemItemContentTreeNodeIncrementLevelModel>? IncrementLevelNodes { get; set; }
    }
}
