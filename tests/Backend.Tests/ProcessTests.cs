using System.Diagnostics;
using Priravio.Core.Base.Internal.Eval;
using Priravio.Core.Game;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// 044's process running (ProcessRunner = gh_eval_zu, ProcessHelper = gh_eval_zv: eval_a = Run, b = RunAsync; ShellRunner) on real commands.
/// </summary>
public class ProcessTests
{
    [Fact]
    public async Task The_runner_returns_the_exit_code_and_the_standard_output_of_a_command()
    {
        using var runner = new ProcessRunner(new ProcessStartInfo("echo", "hello runner"));
        var lines = new List<string>();
        runner.OutputDataReceived += (_, line) => lines.Add(line);

        var result = await runner.RunAsync();

        Assert.Equal(0, result.ExitCode);
        Assert.True(result.IsSuccess);
        Assert.Equal("hello runner", result.OutputStandard.Trim());
        Assert.Null(result.OutputError);
        Assert.Equal(["hello runner"], lines);
    }

    [Fact]
    public async Task A_failing_command_gives_its_exit_code_and_its_error_output()
    {
        using var runner = new ProcessRunner(new ProcessStartInfo("sh") { ArgumentList = { "-c", "echo partial; echo broken >&2; exit 3" } });

        var result = await runner.RunAsync();

        Assert.Equal(3, result.ExitCode);
        Assert.False(result.IsSuccess);
        Assert.Equal("partial", result.OutputStandard.Trim());
        Assert.Equal("broken", result.OutputError.Trim());
        Assert.Contains("partial", result.GetOutputText());
        Assert.Contains("broken", result.GetOutputText());
    }

    [Fact]
    public void The_helper_passes_each_argument_as_one_argument()
    {
        var result = ProcessHelper.Run("printf", ["%s|", "two words", "x\"y"]);

        Assert.Equal(0, result.ExitCode);
        Assert.Equal("two words|x\"y|", result.OutputStandard.Trim());
    }

    [Fact]
    public async Task The_async_helper_gives_the_exit_code_and_error_output_of_a_failing_command()
    {
        var result = await ProcessHelper.RunAsync("ls", ["/no/such/path/for/the/process/test"]);

        Assert.NotEqual(0, result.ExitCode);
        Assert.False(string.IsNullOrEmpty(result.OutputError));
    }

    [Fact]
    public async Task A_command_that_runs_past_its_timeout_is_cancelled()
    {
        var runner = new ProcessRunner(new ProcessStartInfo("sleep", "10")) { TimeoutInMilliSeconds = TimeSpan.FromMilliseconds(300) };
        var watch = Stopwatch.StartNew();
        try
        {
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => runner.RunAsync());
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
            Assert.True(runner.Process.WaitForExit(2000)); // the timed-out command does not run on
        }
        finally
        {
            runner.Process.Kill();
            runner.Dispose();
        }
    }

    [Fact]
    public async Task The_shell_runner_runs_a_bash_command_in_its_working_directory()
    {
        var directory = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(directory);
        try
        {
            var result = await ShellRunner.RunBashAsync(directory, "pwd; exit 4", TimeSpan.FromSeconds(30));

            Assert.Equal(4, result.ExitCode);
            Assert.Equal(Path.GetFullPath(directory), result.OutputStandard.Trim());
        }
        finally
        {
            Directory.Delete(directory, true);
        }
    }
}
