namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination
{
    /// <summary>
    /// The source (indexed folder) whose setup to retry.
    /// </summary>
    internal class RetrySetupDto
    {
        public string Id { get; set; }
    }
}
