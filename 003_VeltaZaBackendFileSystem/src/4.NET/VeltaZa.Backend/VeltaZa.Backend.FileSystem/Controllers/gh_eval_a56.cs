namespace VeltaZa.Backend.FileSystem.Internals.Models.Destination
{
    /// <summary>
    /// The change scan started for a folder: the id of its task.
    /// </summary>
    internal class gh_eval_a56
    {
        public string TaskId { get; set; }
    }
}
