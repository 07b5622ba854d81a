namespace Priravio.Core.Private;

/// <summary>
/// The outcome of running a process: its exit code and what it wrote.
/// </summary>
internal interface IProcessResult
{
    int ExitCode { get; }

    bool IsSuccess { get; }

    string OutputStandard { get; }

    string OutputError { get; }

    string OutputAll { get; }

    string GetOutputText();
}
