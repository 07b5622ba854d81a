namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination.LocalDisk
{
    /// <summary>
    /// The indexed folder to scan for changes.
    /// </summary>
    internal class gh_eval_a55
    {
        public string Directory { get; set; }
    }
}
