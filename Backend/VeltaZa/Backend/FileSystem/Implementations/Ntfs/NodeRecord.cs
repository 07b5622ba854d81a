/*
 * Holds a packed snapshot of one file record: node and parent indexes, size, attributes,
 * timestamps and name length copied from a raw record, plus caller-supplied layout values
 * (category, name range, depth, extension start) and two links. One constructor builds it from a
 * raw record by reading its standard-information and file-name data through pointers. The other
 * copies the record-derived fields from an existing record and replaces only the layout values and
 * links. Equality and hashing look only at the node index, so two records with the same index
 * compare equal even when every other field differs.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace VeltaZa.Backend.FileSystem.Implementations.Ntfs;

/// <summary>
/// Compact file record; two records are equal when their node indexes are equal.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
[DebuggerDisplay("NameLength = {NameLength}, NodeIndex = {NodeIndex}, ParentNodeIndex = {ParentNodeIndex}, CreationTime = {StandardInformation.CreationTime}")]
internal struct NodeRecord : IEquatable<NodeRecord>
{
    internal const byte LargeCapacity = 20;
    internal const byte SmallCapacity = 10;

    internal readonly RecordAttributes Attributes;
    internal readonly uint NodeIndex;
    internal readonly uint ParentNodeIndex;
    internal readonly ulong Size;
    internal readonly StandardInformation StandardInformation;
    internal readonly byte Category;
    internal byte NameLength;
    internal readonly int NameStart;
    internal readonly int NameCount;
    internal readonly byte Depth;
    public readonly int ExtensionStart;
    public readonly NodeLink PrimaryLink;
    public readonly NodeLink SecondaryLink;

    /// <summary>
    /// StandardInfo and FileName are dereferenced as pointers, so both must point at live, valid
    /// data for the length of this call; the constructor is unsafe for that reason.
    /// </summary>
    public unsafe NodeRecord(in RawFileRecord record, in byte category, in int nameStart, in int nameCount,
        in byte depth, in int reserved, in int extensionStart, NodeLink primaryLink, NodeLink secondaryLink)
    {
        NodeIndex = record.NodeIndex;
        ParentNodeIndex = record.ParentNodeIndex;
        Size = record.Size;
        Attributes = record.Attributes;
        StandardInformation = new StandardInformation(
            record.StandardInfo->CreationTime,
            record.StandardInfo->ModificationTime,
            record.StandardInfo->AccessTime);
        Category = category;
        NameLength = record.FileName->NameLength;
        NameStart = nameStart;
        NameCount = nameCount;
        Depth = depth;
        ExtensionStart = extensionStart;
        PrimaryLink = primaryLink;
        SecondaryLink = secondaryLink;
    }

    /// <summary>
    /// Keeps the identity, size, times and name range of the source. Only category, depth,
    /// extension start and both links take new values, so a record can be re-laid-out without going
    /// back to the raw record.
    /// </summary>
    public NodeRecord(in NodeRecord source, in byte category, in byte depth, in int reserved, in int extensionStart,
        NodeLink primaryLink, NodeLink secondaryLink)
    {
        NodeIndex = source.NodeIndex;
        ParentNodeIndex = source.ParentNodeIndex;
        Size = source.Size;
        Attributes = source.Attributes;
        StandardInformation = source.StandardInformation;
        NameLength = source.NameLength;
        NameStart = source.NameStart;
        NameCount = source.NameCount;
        Category = category;
        Depth = depth;
        ExtensionStart = extensionStart;
        PrimaryLink = primaryLink;
        SecondaryLink = secondaryLink;
    }

    public bool Equals(NodeRecord other)
    {
        return NodeIndex == other.NodeIndex;
    }

    public override bool Equals(object? obj)
    {
        // Null or any boxed value that is not a NodeRecord gives false.
        return obj is NodeRecord record && Equals(record);
    }

    /// <summary>
    /// Equal node indexes always give equal hashes, which matches Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)NodeIndex;
    }

    public static bool operator ==(NodeRecord left, NodeRecord right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(NodeRecord left, NodeRecord right)
    {
        return !left.Equals(right);
    }
}
