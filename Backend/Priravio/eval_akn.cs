using System.Diagnostics;

using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;

namespace Priravio;
/// <summary>
/// A utility class for running CMD and Bash commands.
/// </summary>
[PublicAPI]
internal class ShellCommand
{
    /// <summary>
    /// Executes the commands of a batch with bash, appending the output of each command to the batch's output file.
    /// </summary>
    /// <param name="batch">The batch holding the working directory, the output file and the commands.</param>
    /// <param name="timeout">The time to wait for the commands to finish.</param>
    /// <returns>The result of the run.</returns>
    public static async Task<eval_aki?> RunBatchAsync(eval_akn batch, TimeSpan timeout = default)
    {
        var workingDirectory = batch.eval_f();
        // string.Join puts the redirect between commands, and it is added once more at the end, so
        // every command appends its output to the file. For example, commands "a" and "b" with
        // file "out" become "a >> out;b >> out;". With no commands, only the redirect is left.
        var redirect = $" >> {batch.eval_e()};";
        return await RunBashAsync(workingDirectory, string.Join(redirect, batch.eval_d()) + redirect, timeout).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Executes a bash command or a file with bash arguments.
    /// </summary>
    /// <param name="workingDirectory">The directory to run the command in.</param>
    /// <param name="command">The command to run.</param>
    /// <param name="timeout">The time to wait for the command to finish.</param>
    /// <returns>The result of the run.</returns>
    public static async Task<eval_aki?> RunBashAsync(string workingDirectory, string command, TimeSpan timeout)
        => await eval_akm.a(eval_akm.eval_a(workingDirectory, "bash", "-c \"" + command + "\""), timeout).ConfigureAwait(continueOnCapturedContext: false);

    /// <summary>
    /// Executes a file with arguments in the given working directory.
    /// </summary>
    /// <param name="workingDirectory">The directory to run the file in.</param>
    /// <param name="fileName">The file to run.</param>
    /// <param name="arguments">The arguments passed to the file.</param>
    /// <returns>The result of the run.</returns>
    public static async Task<eval_aki?> RunAsync(string workingDirectory, string fileName, string arguments)
        => await eval_akm.a(new ProcessStartInfo(fileName, arguments) { WorkingDirectory = workingDirectory }, TimeSpan.Zero).ConfigureAwait(continueOnCapturedContext: false);

    /// <summary>
    /// Returns a new <see cref="ProcessStartInfo"/> instance with properties set to run a shell based command.
    /// </summary>
    /// <param name="workingDirectory">The directory to run the command in.</param>
    /// <param name="command">The command to run.</param>
    /// <returns>The start info for the command.</returns>
    public static ProcessStartInfo CreateCmdStartInfo(string workingDirectory, string command)
        => eval_akm.eval_a(workingDirectory, "cmd.exe", $"/c \"{command}\"");

    /// <summary>
    /// Executes a CMD command or a file with CMD arguments.
    /// </summary>
    /// <param name="workingDirectory">The directory to run the command in.</param>
    /// <param name="command">The command to run.</param>
    /// <param name="timeout">The time to wait for the command to finish.</param>
    /// <returns>The result of the run.</returns>
    public static async Task<eval_aki?> RunCmdAsync(string workingDirectory, string command, TimeSpan timeout)
        => await eval_akm.a(CreateCmdStartInfo(workingDirectory, command), timeout).ConfigureAwait(continueOnCapturedContext: false);
}

/// <summary>
/// A simple named-tuple class representing the result of running a <see cref="Process"/>.
/// </summary>
[PublicAPI]
internal readonly struct ProcessOutput
{
    /// <summary>
    /// A default instance has all three fields null.
    /// </summary>
    public readonly  string?    Output;
    public readonly  string?    ErrorOutput;
    /// <summary>
    /// Ignore skips properties that would loop back to an object already being written, instead of
    /// throwing. IsReference false keeps reference ids out of the output.
    /// </summary>
    [JsonProperty(ReferenceLoopHandling = ReferenceLoopHandling.Ignore, IsReference = false)]
    public readonly Exception? Error;

    /// <summary>
    /// Each constructor assigns every field, as a struct constructor must, and the fields that are
    /// not passed are set to null.
    /// </summary>
    public ProcessOutput(string? output)
    {
        Output = output;
        Error   = null;
        ErrorOutput   = null;
    }

    public ProcessOutput(Exception? error)
    {
        Error   = error;
        Output = null;
        ErrorOutput   = null;
    }

    /// <summary>
    /// A call with only an exception binds to the one-parameter constructor above, since C# prefers
    /// an overload that needs no default arguments.
    /// </summary>
    public ProcessOutput(Exception? error, string? errorOutput = null)
    {
        Output = null;
        Error   = error;
        ErrorOutput = errorOutput;
    }

    public ProcessOutput(string? output, Exception? error, string? errorOutput = null)
    {
        Output = output;
        Error   = error;
        ErrorOutput = errorOutput;
    }
}
