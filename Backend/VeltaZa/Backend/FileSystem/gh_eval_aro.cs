/*
 * Carries four independent boolean flags that can be set together through the constructor or
 * copied as a group from another instance.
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

internal class gh_eval_aro
{
    public bool eval_a;
    public bool eval_b;
    public bool eval_c;
    public bool eval_d;

    /// <summary>
    /// Leaves all four flags false, the default for bool fields.
    /// </summary>
    public gh_eval_aro()
    {
    }

    /// <summary>
    /// Arguments map in order, from first to eval_a through fourth to eval_d.
    /// </summary>
    public gh_eval_aro(bool first, bool second, bool third, bool fourth)
    {
        this.eval_a = first;
        this.eval_b = second;
        this.eval_c = third;
        this.eval_d = fourth;
    }

    /// <summary>
    /// Overwrites every flag from other, so both instances hold equal values but stay separate
    /// objects; a null other throws NullReferenceException.
    /// </summary>
    public void CopyFrom(gh_eval_aro other)
    {
        this.eval_a = other.eval_a;
        this.eval_b = other.eval_b;
        this.eval_c = other.eval_c;
        this.eval_d = other.eval_d;
    }
}
#pragma warning restore
