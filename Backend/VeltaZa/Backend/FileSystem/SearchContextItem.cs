/*
 * Pairs one parsed query term, set by the constructor, with a search engine source that callers
 * may assign later; both properties stay writable, so either can be replaced after creation.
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

internal class SearchContextItem
{
    /// <summary>
    /// Only the term is taken here, so eval_b keeps its default value until a caller sets it.
    /// </summary>
    public SearchContextItem(ParsedQueryTerm item)
    {
        this.eval_a = item;
    }

    public ParsedQueryTerm eval_a
    {
        get; set;
    }
    public SearchEngineSource eval_b
    {
        get; set;
    }
}
#pragma warning restore
