using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Priravio.Core;
using VeltaZa.FileSystem;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem.Entities;

internal partial class gh_eval_a13 : IDisposable
{
    public const int bhr = 5;
    private readonly gh_eval_azb _storage;
    private readonly gh_eval_bk<gh_eval_azb> _storageHandle;
    private readonly VolumeInfo _volume;
    private readonly string _volumeName;
    private bool _disposed;

    [NonSerialized]
    private string _cachedText;

    public gh_eval_a13(VolumeInfo volume, gh_eval_bk<gh_eval_azb> storageHandle)
    {
        _volume = volume;
        _volumeName = volume.Name;
        _storageHandle = storageHandle;
        _storage = storageHandle.eval_a;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_aby<gh_eval_a2a> eval_a(in gh_eval_a2a entry, NtfsEntryStore pool)
    {
        if ((*entry.a).eval_e <= 5u)
        {
            return null;
        }

        int count = 0;
        int added = 0;
        gh_eval_a2a current = entry;
        int capacity = 20;
        gh_eval_a2a[] buffer = pool.Read(capacity, out int offset);

        while (true)
        {
            current = a((*current.a).eval_e);
            if (current.eval_c())
            {
                break;
            }

            buffer[offset + count] = current;
            count++;
            added++;

            if (added == capacity)
            {
                pool.Commit(capacity);
                int newCapacity = capacity * 2;
                gh_eval_a2a[] newBuffer = pool.Read(newCapacity, out int newOffset);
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

            if ((*current.a).eval_e <= 5u)
            {
                break;
            }
        }

        if (count < capacity)
        {
            pool.Commit(capacity - count);
        }

        if (count != 0)
        {
            return new gh_eval_aby<gh_eval_a2a>((IList<gh_eval_a2a>)buffer, offset, count);
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_a2a eval_b(in gh_eval_a2a entry)
    {
        if (entry.eval_c())
        {
            return default(gh_eval_a2a);
        }

        return this.eval_a(in (*entry.a).eval_e);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_a2a eval_a(in uint nodeIndex)
    {
        if (nodeIndex <= 5u)
        {
            return default(gh_eval_a2a);
        }

        gh_eval_ay5* node = _storage.a.eval_a(nodeIndex);
        if ((*node).eval_d != nodeIndex)
        {
            return default(gh_eval_a2a);
        }

        ValidateNode(in nodeIndex, in node);
        char* name = _storage.b.eval_a(in node);
        return new gh_eval_a2a(node, in name);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public gh_eval_a2a eval_a(in gh_eval_a2b reference)
    {
        if (reference.a.eval_e <= 0x5)
        {
            return default(gh_eval_a2a);
        }
        return a(reference.a.eval_e);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe gh_eval_a2a a(uint nodeIndex)
    {
        if (nodeIndex <= 5u)
        {
            return default(gh_eval_a2a);
        }

        gh_eval_ay5* node = _storage.a.eval_a(nodeIndex);
        if ((*node).eval_d != nodeIndex)
        {
            return default(gh_eval_a2a);
        }

        ValidateNode(in nodeIndex, in node);
        char* name = _storage.b.eval_a(in node);
        return new gh_eval_a2a(node, in name);
    }

    public unsafe void b(in uint nodeIndex, out gh_eval_ay5* node)
    {
        node = _storage.a.eval_a((long)nodeIndex);
        ValidateNode(in nodeIndex, in node);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private unsafe static void ValidateNode(in uint nodeIndex, in gh_eval_ay5* node)
    {
        if ((*node).eval_d != nodeIndex)
        {
            return;
        }

        if ((*node).eval_e == nodeIndex)
        {
            throw gh_eval_yx.WithExceptionId(new VeltaZaException("NTFS Database incorrect, ParentNodeIndex reference loop"), "NtfsDatabase.ParentNodeIndex_Loop_Reference");
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe int eval_a(in gh_eval_ay5 node, Span<gh_eval_ay5> ancestors)
    {
        int count = 0;
        gh_eval_ay5 current = node;
        while (current.eval_e > 5u)
        {
            b(in current.eval_e, out gh_eval_ay5* parent);
            ancestors[count] = *parent;
            count++;
            current = *parent;
        }

        return count;
    }

    public void Dispose()
    {
        this.eval_a(disposing: true);
    }

    protected virtual void eval_a(bool disposing)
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
