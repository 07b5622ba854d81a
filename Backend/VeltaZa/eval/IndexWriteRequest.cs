namespace VeltaZa.eval
{
    /// <summary>
    /// A named write operation on the index (IndexWriteRequest), with what caused it.
    /// </summary>
    internal class IndexWriteRequest
    {
        public IndexWriteRequest(string name, string detail = null)
        {
            Name = name;
            Detail = detail;
        }

        public string Name { get; }

        public string Detail { get; }

        public override string ToString() => Detail == null ? Name : $"{Name}: {Detail}";
    }
}
