using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Marks a class whose objects are stored in the database (a table of its own, mapped by a ClassMap).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
internal sealed class PersistentEntityAttribute : Attribute
{
}
