/*
 * Maps file-index records to a second index type, tests paths against a selection's filter and
 * indexed directory lists, and reduces a set of directory entries to the outermost ones. The
 * selection check runs in two stages: a path equal to any filter entry is rejected first, then the
 * path is accepted if there are no indexed entries or if it matches one of them. Equality and
 * matching are first tried on the raw strings and then tried again with separators normalized. The
 * reducer drops blank and duplicate entries, picks a string comparison from the gh_eval_v2 flags,
 * trims a volume-name-based prefix from each entry, and then removes any entry nested under
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Common;

namespace VeltaZa.Backend.FileSystem;

internal static class gh_eval_axw
{
    /// <summary>
    /// Converts an array of file indexes into new index entries
    /// </summary>
    /// <param name="indexes">Input array of file indexes</param>
    /// <returns>Array of converted file indexes</returns>
    public static gh_eval_axt[] eval_a(this gh_eval_axu[] indexes)
    {
        // The constructor takes only SourceId, Directory and FilterType, so IndexType is carried
        // over through the initializer.
        return indexes.Select(idx => new gh_eval_axt(idx.SourceId, idx.Directory, idx.FilterType )
        {
            IndexType = idx.IndexType
        }).ToArray();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool eval_a(this gh_eval_axt[] files, string InExtensions)
    {
        // Stops at the first entry whose Directory passes eval_g. An empty array yields false.
        foreach (var file in files)
        {
            if (gh_eval_ac1.eval_g(file.Directory, InExtensions))
            {
                return true;
            }
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool eval_c(this gh_eval_axv Selected, string InExtensions)
    {
        var Indexed = Selected.eval_d();
        // A null or empty indexed list yields false before the array overload is called.
        if (Indexed == null || Indexed.Length == 0)
        {
            return false;
        }
        return Selected.eval_d().eval_a(InExtensions);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool eval_b(this gh_eval_axv Selected, string InExtensions)
    {
        var Filter = Selected.eval_a();
        // Same guard as the indexed check, applied to the filter list instead.
        if (Filter == null || Filter.Length == 0)
        {
            return false;
        }
        return Selected.eval_a().eval_a(InExtensions);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool eval_a(this gh_eval_axv? Selected, string InExtensions)
    {
        // A null selection places no restriction, so every path is accepted.
        if (Selected == null)
        {
            return true;
        }
        var Filter = Selected.eval_a();
        if (Filter != null && Filter.Length > 0)
        {
            // Filter entries act as exclusions, and a match here wins even when the path is also
            // indexed.
            for (int i = 0; i < Filter.Length; i++)
            {
                if (EqualsNormalized(Filter[i].Directory, InExtensions))
                {
                    return false;
                }
            }
        }
        var Indexed = Selected.eval_d();
        // With nothing indexed, any path that was not excluded above is accepted.
        if (Indexed == null || Indexed.Length == 0)
        {
            return true;
        }
        for (int i = 0; i < Indexed.Length; i++)
        {
            if (MatchesNormalized(InExtensions, Indexed[i].Directory))
            {
                return true;
            }
        }
        return false;
    }
    private static bool EqualsNormalized(string PatternExtension, string StringValue)
    {
        if (gh_eval_ac1.eval_e(PatternExtension, StringValue))
        {
            return true;
        }
        // The raw comparison has already failed, and this guard keeps null or blank strings out of
        // NormalizeSeparators, where IndexOf would fail on null.
        if (string.IsNullOrWhiteSpace(PatternExtension) || string.IsNullOrWhiteSpace(StringValue))
        {
            return false;
        }
        return gh_eval_ac1.eval_e(NormalizeSeparators(PatternExtension), NormalizeSeparators(StringValue));
    }
    private static bool MatchesNormalized(string PatternExtension, string StringValue)
    {
        if (gh_eval_ac1.eval_g(PatternExtension, StringValue))
        {
            return true;
        }
        if (string.IsNullOrWhiteSpace(PatternExtension) || string.IsNullOrWhiteSpace(StringValue))
        {
            return false;
        }
        return gh_eval_ac1.eval_g(NormalizeSeparators(PatternExtension), NormalizeSeparators(StringValue));
    }
    private static string NormalizeSeparators(string StringValue)
    {
        // The original string is returned unchanged when the separator does not occur in it.
        if (StringValue.IndexOf(gh_eval_ac4.eval_f) >= 0)
        {
            return StringValue.Replace(gh_eval_ac4.eval_f, gh_eval_ac4.eval_h);
        }
        return StringValue;
    }

    public static gh_eval_axt[] eval_a(gh_eval_axl OtherInFolders, gh_eval_axt[] files)
    {
        // Blank directories are dropped here, so later code can index into Directory. Duplicates
        // are removed by the type's own equality.
        files = files.Where(x => !string.IsNullOrWhiteSpace(x.Directory)).Distinct().ToArray();
        StringComparison comparison;
        // Comparison is case-insensitive when eval_e is set, or when eval_d and eval_b are both
        // set. Otherwise it is ordinal.
        if (gh_eval_v2.eval_e())
        {
            comparison = StringComparison.OrdinalIgnoreCase;
        }
        else if (gh_eval_v2.eval_d())
        {
            comparison = gh_eval_v2.eval_b() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        }
        else
        {
            comparison = StringComparison.Ordinal;
        }
        List<gh_eval_axt> unique = new List<gh_eval_axt>(files.Length);
        for (int i = 0; i < files.Length; i++)
        {
            // Trimming modifies the object returned by a(), and that object is what gets
            // collected.
            gh_eval_axt file = files[i].a();
            if (gh_eval_v2.eval_e())
            {
                TrimDirectory(file, OtherInFolders.Volume.Name.Length);
            }
            else if (gh_eval_v2.eval_d())
            {
                if (!gh_eval_v2.eval_b())
                {
                    TrimDirectory(file, OtherInFolders.Volume.Name.Length);
                }
                else if (file.Directory.StartsWith("/Volumes/", comparison))
                {
                    // Directories under "/Volumes/" lose one character more than the volume name's
                    // length.
                    TrimDirectory(file, OtherInFolders.Volume.Name.Length + 1);
                }
                else
                {
                    // The volume name "/" gives a prefix of 0, so one character is trimmed. Any
                    // other name subtracts 10, so a 15-character name trims 5.
                    int prefix = OtherInFolders.Volume.Name == "/" ? 0 : "/Volumes/".Length + 1;
                    TrimDirectory(file, OtherInFolders.Volume.Name.Length - prefix);
                }
            }
            unique.Add(file);
        }
        // With zero or one entry there is nothing that can overlap.
        if (unique.Count <= 1)
        {
            return unique.ToArray();
        }
        /////////////////Remove dups////
        int removed = 0;
        // Each pair is compared in both orders. Entries already set to null are skipped on both
        // sides.
        for (int i = 0; i < unique.Count; i++)
        {
            var currentitem = unique[i];
            if (currentitem == null)
            {
                continue;
            }
            for (int j = 0; j < unique.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }
                var nextItem = unique[j];
                if (nextItem == null)
                {
                    continue;
                }
                // Only entries that start with nextItem's directory, at position 0, are candidates
                // for removal.
                if (currentitem.Directory.IndexOf(nextItem.Directory, comparison) != 0)
                {
                    continue;
                }
                int l = (currentitem.Directory.Length - nextItem.Directory.Length);
                // For "/a/bc" against "/a/b", the character at index 4 is 'c' and the one before
                // it is 'b', so the entry is kept. For "/a/b/c", index 4 is '/', so that entry is
                // removed.
                if (l > 0 && !IsSeparatorBoundary(currentitem.Directory, nextItem.Directory.Length))
                {
                    continue;
                }
                // The longer, nested entry is dropped. When the lengths are equal, as with strings
                // differing only in case, entry j is dropped instead.
                if (l > 0)
                {
                    unique[i] = null;
                }
                else
                {
                    unique[j] = null;
                }
                removed++;
            }
        }
        if (removed > 0)
        {
            // Nulls left by the loop are compacted out only if something was removed.
            unique = unique.Where(x => x != null).ToList();
        }
        return unique.ToArray();
    }

    private static bool TrimDirectory(gh_eval_axt f, int length)
    {
        // Directories no longer than the prefix length are left untouched.
        if (f.Directory.Length <= length)
        {
            return false;
        }
        f.Directory = gh_eval_wh.eval_b(f.Directory, length);
        return true;
    }

    private static bool IsSeparatorBoundary(string directory, int index)
    {
        char c = directory[index];
        char p = directory[index - 1];
        // The previous character is also checked so that a prefix ending in a separator, such as
        // "/a/", also counts as a boundary.
        return c == '/' || c == '\\' || p == '/' || p == '\\';
    }
}
