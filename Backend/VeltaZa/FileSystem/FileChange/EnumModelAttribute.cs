namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// Marks an enum of the file-change contracts as a model, e.g. <see cref="FileSystemChangeType"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
internal sealed class EnumModelAttribute : Attribute
{
}
