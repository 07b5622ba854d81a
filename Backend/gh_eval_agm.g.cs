#pragma warning disable CA2211
#pragma warning disable RS0051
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
using Path = System.IO.Path;
using File = System.IO.File;
using System.Xml.Serialization;

internal class gh_eval_agm
{
    private readonly string expression;
    private readonly object reference;
    public gh_eval_agm(string expression,object reference)
    {
        this.expression = expression;
        this.reference = reference;
    }
    /// <summary>
    /// Expression
    /// </summary>
    public string a
    {
        get
        {
            return expression;
        }
    }
 
    /// <summary>
    /// Reference
    /// </summary>
    public object b
    {
        get
        {
            return reference;
        }
    }
}
