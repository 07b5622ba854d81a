namespace VeltaZa.Backend.FileSystem.Domain.Model.Destination
{
    /// <summary>
    /// The source (indexed folder) to remove.
    /// </summary>
    internal class gh_eval_a0y
    {
        public string Id { get; set; }
    }
}
