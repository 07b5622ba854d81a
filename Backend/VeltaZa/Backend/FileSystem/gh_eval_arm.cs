/*
 * Pairs a parsed query with its search options. The constructor wraps each query term in its own
 * SearchContextItem, and the properties expose that array, the query, and values fetched from the
 * options on every access, with none of them cached.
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

internal class gh_eval_arm
{
    private readonly SearchContextOptions _settings;
    private readonly SearchContextItem[] _entries;
    private readonly ParsedQueryExpression _source;

    public gh_eval_arm(ParsedQueryExpression source, SearchContextOptions settings)
    {
        this._settings = settings;
        this._source = source;
        // Items gets exactly one entry per term at the same index: a query with three terms yields
        // Items[0] to Items[2], built from terms 0, 1 and 2.
        this._entries = new SearchContextItem[source.GetTerms().Length];
        for (int index = 0; index < this._entries.Length; index++)
        {
            this._entries[index] = new SearchContextItem(source.GetTerms()[index]);
        }
    }

    public SearchContextItem[] Items
    {
        // Returns the internal array itself, so writes through it change what every later reader
        // sees.
        get => this._entries;
    }

    public ParsedQueryExpression Query
    {
        get => this._source;
    }

    public gh_eval_h6 Mode
    {
        // Read from the settings on each call rather than copied at construction.
        get => this._settings.GetMode();
    }

    public SearchEngineSource EngineSource
    {
        get => this._settings.GetSource();
    }

    public FileSystemSource[] IncludedSources
    {
        get => this._settings.GetIncludedSources();
    }

    public FileSystemSource[] ExcludedSources
    {
        get => this._settings.GetExcludedSources();
    }

    public ResultPrefer ResultPrefer
    {
        get => this._settings.GetResultPrefer();
    }
}
#pragma warning restore
