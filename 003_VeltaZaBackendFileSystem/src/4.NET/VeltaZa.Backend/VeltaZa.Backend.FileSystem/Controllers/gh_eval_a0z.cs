namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination
{
    /// <summary>
    /// The source (indexed folder) whose setup to retry.
    /// </summary>
    internal class gh_eval_a0z
    {
        public string Id { get; set; }
    }
}
