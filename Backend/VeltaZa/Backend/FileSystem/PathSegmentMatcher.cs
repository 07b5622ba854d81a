/*
 * Splits a path into directory segments once, then checks a volume index node against them by
 * walking up its parents through the resolver and comparing ancestor names from the last segment
 * back to the first. An empty segment list matches every node.
 */
using System;
using System.Runtime.CompilerServices;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 路径段匹配器，按上级节点逐级比对路径中的目录段
/// </summary>
internal readonly struct PathSegmentMatcher
{
    private readonly string[] _segments;
    private readonly int _segmentCount;
    
    public PathSegmentMatcher(string path)
    {
        var directoryIndex = path.IndexOfAny(new char[] { '/', '\\' });
        // Everything after the first slash or backslash is split, with empty pieces dropped; with
        // no separator, IndexOfAny gives -1 and the whole path is split. Example: "C:\a\b" gives
        // ["a", "b"], while "C:\" gives none.
        _segments = directoryIndex == path.Length - 1 
            ? Array.Empty<string>() 
            : path[(directoryIndex + 1)..].Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
        
        _segmentCount = _segments.Length;
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe bool IsMatch(in VolumeIndexNode node, VolumeIndexNodeResolver resolver)
    {
        int segmentCount = _segmentCount;
        
        if (segmentCount != 0)
        {
            var segments = _segments;
            byte depth = (*node.a).Depth;
            // A node shallower than the segment count cannot supply enough ancestors, so it fails
            // at once.
            if (depth < segmentCount)
            {
                return false;
            }
            
            VolumeIndexNode current = node;
            int level = depth;
            while (level > 0)
            {
                // A node index of 0, or a parent index of 5 or less, ends the walk as a match, and
                // any segments not yet compared are skipped.
                if ((*current.a).NodeIndex <= 0u)
                {
                    return true;
                }
                
                if ((*current.a).ParentNodeIndex <= 5u)
                {
                    return true;
                }
                
                VolumeIndexNode parent = resolver.GetParent(in current);
                current = parent;
                
                // Example: depth 3 with ["a", "b"]. At level 3 nothing is compared; at level 2 the
                // fetched ancestor is compared with "b", and at level 1 with "a".
                if (level <= segmentCount)
                {
                    var segment = segments[level - 1];
                    if (!parent.GetNameSpan().SequenceEqual(segment.AsSpan()))
                    {
                        return false;
                    }
                }
                
                level--;
            }
        }
        
        return true;
    }
}
