namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// Marks a [Flags] enum of the file-change contracts as a model (its values combine), e.g. <see cref="FileSystemChangeProcessStatus"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
internal sealed class FlagsModelAttribute : Attribute
{
}
