namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemContentChildItemWrapper
    {
        /// <summary>
        /// the additional descriptive object to describe how a
        /// folder node describe the child item routed to this angular cdk treenode's context
        /// (this should be optional)
        /// </summary>
        public FileSystemItemContentForChildItem? Descriptions { get; set; }

        /// <summary>
        /// null! only silences warnings; the value stays null until assigned.
        /// </summary>
        public FileSystemItemContentTreeNodeModel TreeNodeDefinition { get; set; } = null!;
    }
}
