/// <summary>
/// The expression of a "FileSize" filter rule (<c>FileSizeRange</c>, JSON): sizes above <see cref="GreaterThan"/> or below
/// <see cref="LessThan"/> match.
/// </summary>
internal class FileSizeRange
{
    public long? GreaterThan { get; set; }

    public long? LessThan { get; set; }
}
