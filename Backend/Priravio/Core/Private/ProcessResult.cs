/*
 * Holds a finished process's exit code together with its captured output, and answers every text
 * request by forwarding it to the stored ProcessOutput.
 */
namespace Priravio.Core.Private;

[System.Diagnostics.DebuggerDisplay("ExitCode = {ExitCode}, OutputError = {OutputError}, Output = {OutputAll}")]
internal class ProcessResult : IProcessResult
{
    private int _exitCode;

    private ProcessOutput _output;

    [System.NonSerialized]
    private string _outputText;

    // Constructors
    public ProcessResult(int exitCode, ProcessOutput output)
    {
        this.ExitCode = exitCode;
        this.Output = output;
    }

    // Properties
    public int ExitCode
    {
        get => this._exitCode;
        set => this._exitCode = value;
    }

    /// <summary>
    /// Only an exit code of exactly zero counts as success; any other value, negative ones
    /// included, is a failure.
    /// </summary>
    public bool IsSuccess => this.ExitCode == 0;

    public ProcessOutput Output
    {
        get => this._output;
        set => this._output = value;
    }

    /// <summary>
    /// These read through Output each time, so Output must be non-null when they are called.
    /// </summary>
    public string OutputStandard => this.Output.OutputStandard;

    public string OutputError => this.Output.OutputError;

    public string OutputAll => this.Output.OutputAll;

    public string GetOutputText() => this.Output.GetOutputText();

}
