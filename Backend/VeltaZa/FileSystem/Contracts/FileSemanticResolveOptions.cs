/*
 * Holds init-only semantic switches; FileResolveContentOptions uses Name and Content only when
 * Enabled is also true.
 */
namespace VeltaZa.FileSystem.Contracts;

public sealed class FileSemanticResolveOptions
{
    public bool Enabled { get; init; }

    public bool Name { get; init; }

    public bool Content { get; init; }
}
