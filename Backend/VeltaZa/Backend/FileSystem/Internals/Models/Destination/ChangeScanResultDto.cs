namespace VeltaZa.Backend.FileSystem.Internals.Models.Destination
{
    /// <summary>
    /// The change scan started for a folder: the id of its task.
    /// </summary>
    internal class ChangeScanResultDto
    {
        public string TaskId { get; set; }
    }
}
