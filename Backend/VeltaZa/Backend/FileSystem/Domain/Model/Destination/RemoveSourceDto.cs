namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination
{
    /// <summary>
    /// The source (indexed folder) to remove.
    /// </summary>
    internal class RemoveSourceDto
    {
        public string Id { get; set; }
    }
}
