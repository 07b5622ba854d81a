using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The object mapper maps the given type into the type marked with this attribute (<see cref="MapFromProfile"/>
/// makes the maps).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
internal class MapFromAttribute(Type sourceType) : Attribute
{
    public Type SourceType { get; } = sourceType;
}
