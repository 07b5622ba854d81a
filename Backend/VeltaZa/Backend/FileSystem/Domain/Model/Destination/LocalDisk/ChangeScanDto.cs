namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination.LocalDisk
{
    /// <summary>
    /// The indexed folder to scan for changes.
    /// </summary>
    internal class ChangeScanDto
    {
        public string Directory { get; set; }
    }
}
