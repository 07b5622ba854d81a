/*
 * Value object that pairs an owning item and its type name with a graph command text and that
 * command's parameter collection, forming one legacy rule entry.
 */
#nullable disable

using Priravio.Ddd.Contracts;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    /// <summary>
    /// store the legacy rules DSL
    /// </summary>
    [ValueObject, Abandoned( "moved to the new AI framework" )]
    public class FileSystemItemGraphLink
    {
        public AbstractFileSystemItem Owner { get; set; }
        public string OwnerType { get; set; }

        public IGGraphCommandText ContentCommandText { get; set; }
        public IGGraphCommandParameterCollection ContentCommandParameters { get; set; }
    }
}
