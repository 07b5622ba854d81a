using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Priravio.Core.Processes;

/// <summary>
/// Encapsulates a result from executing a command line processs
/// </summary>
[DebuggerDisplay("ExitCode = {ExitCode}, OutputError = {OutputError}, Output = {OutputAll}")]
internal class ProcessResult
{
    /// <summary>
    /// The exit code from the underlying process.
    /// </summary>
    public int ExitCode { get; set; }

    /// <summary>
    /// Returns the text output by the underlying process to stdout
    /// </summary>
    public string Output { get; set; }

    /// <summary>
    /// Returns the text output by the underlying process to stderr
    /// </summary>
    public string OutputError { get; set; }

    /// <summary>
    /// Returns the text output by the underlying process to either stdout or stderr
    /// </summary>
    public string OutputAll { get; set; }

    /// <summary>
    /// Gets IF the process returnced exit code == 0
    /// </summary>
    public bool Success => ExitCode == 0;
}
