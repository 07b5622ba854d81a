using System;

namespace Study.Backend.FileSystem.Contracts.Source;

/// <summary>
/// Marks a class as part of a source's stored model (<c>[SourceModel]</c>: the network share credential, the path mapping,
/// the file filter options, the summary).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class SourceModelAttribute : Attribute
{
}
