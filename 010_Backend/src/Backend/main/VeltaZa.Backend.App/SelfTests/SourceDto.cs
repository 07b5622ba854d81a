namespace VeltaZa.Backend.App.SelfTests
{
    /// <summary>
    /// A source as the source app service answers it.
    /// </summary>
    internal class SourceDto
    {
        public string Id { get; set; }
    }
}
