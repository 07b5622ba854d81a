/*
 * Breaks a path into segments and looks up matching entries in the store for each one, returning
 * the resolved root plus one filtered entry group per remaining segment. The first segment becomes
 * the root when the path is a network path or the segment names a registered root; otherwise it is
 * looked up like the rest. Input failing gh_eval_ac4.eval_s gives null, and a path with no
 * segments gives an empty group list with no root.
 */
#pragma warning disable

using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Text.Encodings;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Web;

namespace VeltaZa.Backend.FileSystem;

internal class gh_eval_arn : gh_eval_is
{
    private readonly gh_eval_km _store;
    private readonly gh_eval_a1j _registry;

    public gh_eval_arn(gh_eval_a1j registry, gh_eval_km store)
    {
        this._registry = registry;
        this._store = store;
    }

    // 已识别的路径原样返回，否则按名称匹配根节点并返回其名称
    private string ResolveRootName(string path)
    {
        if (gh_eval_oj.eval_f(path))
        {
            return path;
        }
        // Returns null when no registered root name matches, so eval_ly keeps the first segment as
        // an ordinary item.
        gh_eval_oi match = ((gh_eval_bik<gh_eval_a1l>)this._registry).eval_ap().eval_a()
            .FirstOrDefault((gh_eval_oi root) => gh_eval_ac1.eval_e(path, root.Name));
        return match?.Name;
    }

    public gh_eval_lp eval_ly(string path)
    {
        if (!gh_eval_ac4.eval_s(path))
        {
            return null;
        }

        // Checked before splitting, because RemoveEmptyEntries drops the empty pieces that a
        // leading pair of slashes produces.
        bool isNetworkPath = path.StartsWith("//") || path.StartsWith("\\\\");
        string[] segments = path.Split(gh_eval_ac4.eval_j, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (segments.Length == 0)
        {
            return new gh_eval_lp(null, new gh_eval_lo[0]);
        }
        string firstSegment = segments[0] + System.IO.Path.DirectorySeparatorChar;
        string root = isNetworkPath
            ? "\\\\" + gh_eval_ac4.eval_d(firstSegment) + "\\"
            : this.ResolveRootName(firstSegment);

        // For two segments whose first resolves to a root, skip is 1 and only the second becomes
        // an item; with no root, both become items.
        int skip = root != null ? 1 : 0;
        gh_eval_lo[] items = new gh_eval_lo[segments.Length - skip];
        if (segments.Length == 0)
        {
            return new gh_eval_lp(root, items);
        }

        int slot = 0;
        for (int index = skip; index < segments.Length; index++)
        {
            string name = segments[index].Trim();
            // Each segment is queried on its own in mode gh_eval_h6.eval_d with no options, and
            // entries whose eval_g satisfies gh_eval_id.eval_d are then removed.
            gh_eval_iq entries = this.QueryEntries(name, gh_eval_h6.eval_d, null);
            gh_eval_iq filtered = gh_eval_id.eval_a(entries, (gh_eval_h8 entry) => !gh_eval_id.eval_d(entry.eval_g));
            items[slot] = new gh_eval_lo(name, filtered);
            slot++;
        }
        return new gh_eval_lp(root, items);
    }

    private gh_eval_iq QueryEntries(string path, gh_eval_h6 mode, gh_eval_iu options)
    {
        return this._store.eval_cz(path, mode, options);
    }
}
#pragma warning restore
