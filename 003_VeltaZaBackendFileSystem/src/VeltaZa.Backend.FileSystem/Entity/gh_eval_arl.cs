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

internal class gh_eval_arl
{
    public gh_eval_arl(gh_eval_j5 item)
    {
        this.eval_a = item;
    }

    public gh_eval_j5 eval_a
    {
        get; set;
    }
    public SearchEngineSource eval_b
    {
        get; set;
    }
}
#pragma warning restore
