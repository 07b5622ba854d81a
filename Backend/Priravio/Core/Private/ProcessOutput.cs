namespace Priravio.Core.Private;

/// <summary>
/// The text a finished process wrote: its standard output, its standard error and both interleaved in the order written.
/// </summary>
internal class ProcessOutput
{
    // Constructors
    public ProcessOutput(string outputStandard, string outputError, string outputAll = null)
    {
        this.OutputStandard = outputStandard;
        this.OutputError = outputError;
        this.OutputAll = outputAll;
    }

    // Properties
    public string OutputStandard { get; }

    public string OutputError { get; }

    public string OutputAll { get; }

    /// <summary>
    /// The whole text of the process: the interleaved output when it was collected, else standard output followed by standard error.
    /// </summary>
    public string GetOutputText()
    {
        if (this.OutputAll != null)
            return this.OutputAll;

        if (string.IsNullOrEmpty(this.OutputError))
            return this.OutputStandard;

        if (string.IsNullOrEmpty(this.OutputStandard))
            return this.OutputError;

        return this.OutputStandard + System.Environment.NewLine + this.OutputError;
    }
}
