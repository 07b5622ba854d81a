/*
 * Decides for a scope whether to produce a gh_eval_arq built on the stored provider: kr gathers
 * the scope's items and runs gh_eval_jz.eval_a over them, with eval_ae as the per-item test.
 */
#pragma warning disable

using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.IO.Compression;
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

internal class gh_eval_arp : gh_eval_arh
{
    private gh_eval_fx _provider;

    public gh_eval_arp(gh_eval_fx provider)
    {
        this._provider = provider;
    }

    public gh_eval_ari kr(gh_eval_arm scope)
    {
        gh_eval_j5[] items = scope.eval_b.eval_ch();
        // A failed check gives null rather than throwing, so callers of kr must test the result.
        if (!gh_eval_jz.eval_a<gh_eval_j5>(items, (gh_eval_j5 item) => item.eval_ae()))
        {
            return null;
        }
        // Each successful call builds a new instance, and all of them share the one provider
        // passed to the constructor.
        return new gh_eval_arq(this._provider);
    }
}
#pragma warning restore
