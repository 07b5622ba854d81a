/*
 * Turns node indices into VolumeIndexNode values or raw MainBlockRecord pointers from storage
 * reached through a reference-counted handle, and walks parent links upward. Any index of 5 or
 * less is treated as having no node, which ends every upward walk. GetNode returns an empty node
 * when the stored NodeIndex differs from the one asked for, and ValidateNode throws when a record
 * names itself as parent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Priravio.Core;
using VeltaZa.FileSystem;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Entities;

internal partial class VolumeIndexNodeResolver : IDisposable
{
    /// <summary>
    /// Equals the cut-off that the methods below write as the literal 5u.
    /// </summary>
    public const int bhr = 5;
    private readonly VolumeIndexFiles _storage;
    private readonly ReferenceCountedHandle<VolumeIndexFiles> _storageHandle;
    private readonly VolumeInfo _volume;
    private readonly string _volumeName;
    private bool _disposed;

    [NonSerialized]
    private string _cachedText;

    public VolumeIndexNodeResolver(VolumeInfo volume, ReferenceCountedHandle<VolumeIndexFiles> storageHandle)
    {
        _volume = volume;
        _volumeName = volume.Name;
        _storageHandle = storageHandle;
        _storage = storageHandle.Value;
    }

    /// <summary>
    /// Collects ancestors nearest first into pooled storage. It returns null when the entry's
    /// parent index is 5 or less or when no ancestor is found, and it stops at an empty node or at
    /// a node whose own parent index is 5 or less.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe ListSegment<VolumeIndexNode> GetAncestors(in VolumeIndexNode entry, NtfsEntryStore pool)
    {
        if ((*entry.a).ParentNodeIndex <= 5u)
        {
            return null;
        }

        int count = 0;
        int added = 0;
        VolumeIndexNode current = entry;
        int capacity = 20;
        // Offset marks where this call's slots begin in the returned array.
        VolumeIndexNode[] buffer = pool.Read(capacity, out int offset);

        while (true)
        {
            current = GetNode((*current.a).ParentNodeIndex);
            if (current.IsEmpty())
            {
                break;
            }

            buffer[offset + count] = current;
            count++;
            added++;

            // When the slots fill, that capacity is committed and twice as many slots are
            // requested. If the pool returns another array, the filled entries are copied across
            // so the segment stays contiguous; at 20 entries, for example, it asks for 40.
            if (added == capacity)
            {
                pool.Commit(capacity);
                int newCapacity = capacity * 2;
                VolumeIndexNode[] newBuffer = pool.Read(newCapacity, out int newOffset);
                if (newBuffer != buffer)
                {
                    for (int i = 0; i < capacity; i++)
                    {
                        newBuffer[newOffset + i] = buffer[offset + i];
                    }

                    buffer = newBuffer;
                    count = capacity;
                    offset = newOffset;
                }

                capacity = newCapacity;
            }

            if ((*current.a).ParentNodeIndex <= 5u)
            {
                break;
            }
        }

        // The unused part of the reservation is committed, so 3 ancestors with capacity 20 commit
        // 17.
        if (count < capacity)
        {
            pool.Commit(capacity - count);
        }

        if (count != 0)
        {
            return new ListSegment<VolumeIndexNode>(buffer, offset, count);
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe VolumeIndexNode GetParent(in VolumeIndexNode entry)
    {
        // An empty entry yields an empty node instead of being dereferenced.
        if (entry.IsEmpty())
        {
            return default(VolumeIndexNode);
        }

        return this.GetNode(in (*entry.a).ParentNodeIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe VolumeIndexNode GetNode(in uint nodeIndex)
    {
        if (nodeIndex <= 5u)
        {
            return default(VolumeIndexNode);
        }

        MainBlockRecord* node = _storage.Main.GetRecord(nodeIndex);
        // A record whose stored NodeIndex differs from the requested one counts as absent.
        if ((*node).NodeIndex != nodeIndex)
        {
            return default(VolumeIndexNode);
        }

        // The index check above has already passed, so only the self-parent loop can throw here.
        ValidateNode(in nodeIndex, in node);
        char* name = _storage.Names.GetNamePointer(in node);
        return new VolumeIndexNode(node, in name);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public VolumeIndexNode GetParent(in VolumeIndexNodeRef reference)
    {
        if (reference.Record.ParentNodeIndex <= 0x5)
        {
            return default(VolumeIndexNode);
        }
        return GetNode(reference.Record.ParentNodeIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe VolumeIndexNode GetNode(uint nodeIndex)
    {
        if (nodeIndex <= 5u)
        {
            return default(VolumeIndexNode);
        }

        MainBlockRecord* node = _storage.Main.GetRecord(nodeIndex);
        if ((*node).NodeIndex != nodeIndex)
        {
            return default(VolumeIndexNode);
        }

        ValidateNode(in nodeIndex, in node);
        char* name = _storage.Names.GetNamePointer(in node);
        return new VolumeIndexNode(node, in name);
    }

    /// <summary>
    /// Unlike GetNode, this returns the pointer even when the record's NodeIndex does not match.
    /// </summary>
    public unsafe void GetRecord(in uint nodeIndex, out MainBlockRecord* node)
    {
        node = _storage.Main.GetRecord(nodeIndex);
        ValidateNode(in nodeIndex, in node);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private unsafe static void ValidateNode(in uint nodeIndex, in MainBlockRecord* node)
    {
        if ((*node).NodeIndex != nodeIndex)
        {
            return;
        }

        if ((*node).ParentNodeIndex == nodeIndex)
        {
            throw ExceptionExtensions.WithExceptionId(new VeltaZaException("NTFS Database incorrect, ParentNodeIndex reference loop"), "NtfsDatabase.ParentNodeIndex_Loop_Reference");
        }
    }

    /// <summary>
    /// Writes each ancestor record into ancestors, nearest first, and returns the count. The span
    /// must hold the whole chain, because the Span indexer throws past its end.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe int CollectAncestors(in MainBlockRecord node, Span<MainBlockRecord> ancestors)
    {
        int count = 0;
        MainBlockRecord current = node;
        while (current.ParentNodeIndex > 5u)
        {
            GetRecord(in current.ParentNodeIndex, out MainBlockRecord* parent);
            ancestors[count] = *parent;
            count++;
            current = *parent;
        }

        return count;
    }

    public void Dispose()
    {
        this.Dispose(disposing: true);
    }

    /// <summary>
    /// Only the disposing path releases the handle, and _disposed stops a second release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }

        if (!_disposed)
        {
            _storageHandle.Dispose();
            _disposed = true;
        }
    }
}
