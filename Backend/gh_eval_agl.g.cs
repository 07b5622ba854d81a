#pragma warning disable CA2211
#pragma warning disable RS0051
using System;
using System.Linq;
using Priravio.Core.Common.Extensions;
using Priravio.Core.Common.Collections.Generic;
using Priravio.Core.Common.Collections.Generic.Algorithms;
using Priravio.Core.Contracts.Extensions;
using Priravio.Core.Storage.Extensions;
using Priravio.Core.Data.Extensions;
using Priravio.Core.Logging.Extensions;
using Priravio.Core.Analyze.Collections.Generic.Extensions;
using Priravio.Core.Analyze.Collections.Generic.Algorithms;
using Priravio.Core.Analyze.Objects.Extensions;
using Priravio.Core.Common.Mono.ReflectionExtensions;
using Priravio.IO;
using Priravio.Core.Common.Data.Aggregation;
using Priravio.Core.Common.Data.Grouping;
using Priravio.Core.CommandLine;
using Priravio.Core.Storage;
using Priravio.Core.Storage.Attributes;
using Priravio.Core.Logging;
using Priravio.Core.Dynamic;
using Priravio.Core.Dynamic.Extensions;
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting.Hosting;
using System.Diagnostics.Contracts;
using Microsoft.CodeAnalysis;
using Priravio.Core.Common;
using Antlr4.Runtime;
using Path = System.IO.Path;
using File = System.IO.File;
using System.Xml.Serialization;

internal class gh_eval_agl
{
    public const string cj = "p1";

    public static gh_eval_agj eval_a(gh_eval_ago query, CompilationErrorException exception)
    {
        var blocks = query.eval_e().eval_f();
        var diagnostics = exception.Diagnostics.Select(diagnostic => new gh_eval_aga<Diagnostic, Location>(diagnostic, diagnostic.Location))
            .Select(item => new gh_eval_agb<gh_eval_aga<Diagnostic, Location>, gh_eval_agn.eval_a>(item, blocks.Where(block => block.eval_b().Begin <= item.location.SourceSpan.Start && block.eval_b().End >= item.location.SourceSpan.End)
                .FirstOrDefault()));
        var bodies = diagnostics.Select(item => new gh_eval_agk(item.eval_b().diagnostic.GetMessage(), item.block)).ToArray();
        var lines = bodies.Select(body => body.eval_a == null
            ? body.eval_c
            : $"({body.eval_a.eval_e().Begin},{body.eval_a.eval_e().End}) '{body.eval_a.a.Text}' 语法不正确,{body.eval_c}\r\n {query.eval_d()}");
        var message = string.Join(", ", lines);
        return new gh_eval_agj(message, exception, bodies);
    }

    public static void eval_a(gh_eval_agn builder, IToken token, char value)
    {
        eval_c(builder, token, value.ToString());
    }

    public static void eval_c(gh_eval_agn builder, IToken token, string code)
    {
        builder.eval_e(token, code);
    }

    public static void eval_b(gh_eval_agn builder, IToken token, string value)
    {
        eval_c(builder, token, eval_b(token, value));
    }

    public static string eval_b(IToken token, string value)
    {
        return eval_c(value);
    }

    public static string eval_c(string value)
    {
        return eval_a("Contains", value);
    }

    public static string eval_b(string value, StringComparison comparison)
    {
        return eval_a("Contains", value, comparison);
    }

    public static void eval_a(gh_eval_agn builder, IToken token, string value)
    {
        eval_c(builder, token, eval_a(token, value));
    }

    public static string eval_a(IToken token, string value)
    {
        return eval_b(value);
    }

    public static string eval_b(string value)
    {
       return eval_a("StartsWith", value);
    }

    public static string eval_a(string value, StringComparison comparison)
    {
        return eval_a("StartsWith", value, comparison);
    }
    public static string eval_a(string method,string value)
    {
        return eval_a(method, value, gh_eval_agc.eval_a(in value) ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
    }

    public static string eval_a(string method, string value,StringComparison comparison)
    {
        string tempValue = eval_a(value);
        if (tempValue.Length == 1 && method == "Contains")
        {
            return $"{cj}.{method}('{tempValue}',System.StringComparison.{comparison})";
        }
        return $"{cj}.{method}(\"{tempValue}\",System.StringComparison.{comparison})";
    }

    public static string eval_a(string value)
    {
        return value.Replace(@"\", @"\\").Replace("\"", "\\\"").Replace("'", "\\'");
    }

    public static IDisposable eval_a(gh_eval_agn builder, IToken token)
    {
        return builder.eval_f(token);
    }


}
