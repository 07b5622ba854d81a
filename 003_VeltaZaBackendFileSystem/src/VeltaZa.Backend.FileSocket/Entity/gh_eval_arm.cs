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
        this._entries = new SearchContextItem[source.eval_ch().Length];
        for (int index = 0; index < this._entries.Length; index++)
        {
            this._entries[index] = new SearchContextItem(source.eval_ch()[index]);
        }
    }

    public SearchContextItem[] eval_a
    {
        get => this._entries;
    }

    public ParsedQueryExpression eval_b
    {
        get => this._source;
    }

    public gh_eval_h6 eval_c
    {
        get => this._settings.eval_j();
    }

    public SearchEngineSource eval_d
    {
        get => this._settings.eval_i();
    }

    public FileSystemSource[] eval_e
    {
        get => this._settings.eval_h();
    }

    public FileSystemSource[] eval_f
    {
        get => this._settings.eval_g();
    }

    public ResultPrefer eval_g
    {
        get => this._settings.eval_f();
    }
}
#pragma warning restore
