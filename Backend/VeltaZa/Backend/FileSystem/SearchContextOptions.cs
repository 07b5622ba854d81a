/*
 * Holds the settings for one search in read-only fields: a mode, an engine source, optional
 * include and exclude source filters, and a result preference. The constructor fixes every value
 * and the getters only read them back, so an instance never switches to other arrays or values
 * once built.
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

internal class SearchContextOptions
{
    private readonly gh_eval_h6 _mode;
    private readonly SearchEngineSource _source;
    private readonly FileSystemSource[] _includeFilters;
    private readonly FileSystemSource[] _excludeFilters;
    private readonly ResultPrefer _attributes;

    /// <summary>
    /// Omitted filters stay null rather than empty arrays, so callers of GetIncludedSources and
    /// GetExcludedSources must handle null; an omitted preference falls back to
    /// ResultPrefer.eval_f.
    /// </summary>
    public SearchContextOptions(gh_eval_h6 mode, SearchEngineSource source, FileSystemSource[] includeFilters = null, FileSystemSource[] excludeFilters = null, ResultPrefer attributes = ResultPrefer.eval_f)
    {
        this._mode = mode;
        this._source = source;
        this._includeFilters = includeFilters;
        this._excludeFilters = excludeFilters;
        this._attributes = attributes;
    }

    public gh_eval_h6 GetMode()
    {
        return this._mode;
    }

    public SearchEngineSource GetSource()
    {
        return this._source;
    }

    /// <summary>
    /// Returns the stored array itself rather than a copy, so any change to its elements is seen by
    /// every holder of this object.
    /// </summary>
    public FileSystemSource[] GetIncludedSources()
    {
        return this._includeFilters;
    }

    public FileSystemSource[] GetExcludedSources()
    {
        return this._excludeFilters;
    }

    public ResultPrefer GetResultPrefer()
    {
        return this._attributes;
    }
}
#pragma warning restore
