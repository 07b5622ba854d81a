/*
 * Gives self-test scenarios a per-run context. It provides a working folder under the user's
 * documents directory, or the temp directory as a fallback, and logging tagged with the scenario
 * id. It also runs steps and reports running, succeeded or failed progress through callbacks the
 * caller supplies. A failing step reports its failure, marks the phase failed and rethrows, so the
 * scenario stops at that step. Several members are aliases that forward to the same few methods.
 */
using System;
using System.IO;
using System.Threading.Tasks;
namespace VeltaZaSelfTest;
internal static class SelfTestPaths
{
    /// <summary>
    /// Builds baseDir/VeltaZaSelfTest/root/relativePath, using the temp path when the documents
    /// folder comes back blank. Path.Combine drops the earlier parts if root or relativePath is
    /// itself rooted.
    /// </summary>
    public static string Resolve(string root, string relativePath)
    {
        var baseDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        if (string.IsNullOrWhiteSpace(baseDir))
        {
            baseDir = Path.GetTempPath();
        }
        return Path.Combine(baseDir, "VeltaZaSelfTest", root, relativePath);
    }
}
internal sealed class SelfTestScenarioContext : IDisposable
{
    private readonly string _runId;
    private readonly SelfTestScenario _scenario;
    private readonly Action<string, string, SelfTestStepProgress, string, string> _progress;
    private readonly Action<string, string, SelfTestPhaseStatus, string> _status;
    private readonly Action<string, string, string, string> _log;
    private readonly string _runIdValue;
    private readonly string _rootDirectory;

    public SelfTestScenarioContext(
        string runId,
        SelfTestScenario scenario,
        string rootDirectory,
        Action<string, string, SelfTestStepProgress, string, string> progress,
        Action<string, string, SelfTestPhaseStatus, string> status,
        Action<string, string, string, string> log)
    {
        _runId = runId;
        _scenario = scenario;
        _progress = progress;
        _status = status;
        _log = log;
        _runIdValue = _runId;
        _rootDirectory = rootDirectory;
    }

    public string RunId => _runIdValue;

    public string ScenarioId => _scenario.Id;

    public string RootDirectory => _rootDirectory;

    public void Log(string message)
    {
        // Arguments are run id, the fixed level "Information", the message prefixed with
        // "[scenarioId] ", and the scenario id.
        _log(_runId, "Information", "[" + _scenario.Id + "] " + message, _scenario.Id);
    }

    public void Fail(string message)
    {
        throw new SelfTestFailedException(message);
    }

    /// <summary>
    /// Reports Running before awaiting the step, then reports either Succeeded or Failed with the
    /// same start time and a completion time.
    /// </summary>
    public async Task RunStepAsync(string stepId, string title, Func<Task> step)
    {
        var running = new SelfTestStepProgress
        {
            StepId = stepId,
            Title = title,
            Status = SelfTestStepStatus.Running,
            StartedAtUtc = DateTime.UtcNow
        };
        _progress(_runId, _scenario.Id, running, "ScenarioProgressChanged", title);
        try
        {
            await step();
            _progress(_runId, _scenario.Id, new SelfTestStepProgress
            {
                StepId = stepId,
                Title = title,
                Status = SelfTestStepStatus.Succeeded,
                StartedAtUtc = running.StartedAtUtc,
                CompletedAtUtc = DateTime.UtcNow
            }, "ScenarioProgressChanged", title);
        }
        catch (Exception ex)
        {
            // On failure, the step's last progress argument is the exception message instead of
            // the title.
            _progress(_runId, _scenario.Id, new SelfTestStepProgress
            {
                StepId = stepId,
                Title = title,
                Status = SelfTestStepStatus.Failed,
                StartedAtUtc = running.StartedAtUtc,
                CompletedAtUtc = DateTime.UtcNow,
                Message = ex.Message
            }, "ScenarioProgressChanged", ex.Message);
            // The phase status is set to Failed only after the step's Failed progress is reported.
            _status(_runId, _scenario.Id, SelfTestPhaseStatus.Failed, ex.Message);
            // Rethrows the original exception with its stack, so callers still see the failure.
            throw;
        }
    }

    // The names the source/search suite (SourceSearchSelfTestSuite) and the face suite call.
    public string WorkDirectory => _rootDirectory;

    public string GetRootDirectory() => _rootDirectory;

    public Task eval_a(string stepId, string title, Func<Task> step) => RunStepAsync(stepId, title, step);

    public void eval_d(string message) => Log(message);

    /// <summary>
    /// Warn logs at the same "Information" level as Log.
    /// </summary>
    public void Warn(string message) => Log(message);

    /// <summary>
    /// Skip throws the same exception type as Fail, so callers cannot tell the two apart by type.
    /// </summary>
    public void Skip(string message) => throw new SelfTestFailedException(message);

    public static void eval_a(bool condition, string message) => Ensure(condition, message);

    public static void Assert(bool condition, string message) => Ensure(condition, message);

    /// <summary>
    /// Throws InvalidOperationException rather than SelfTestFailedException. RunStepAsync catches
    /// both alike.
    /// </summary>
    public static void Ensure(bool condition, string message)
    {
        if (!condition)
        {
            throw new InvalidOperationException(message);
        }
    }

    /// <summary>
    /// Holds no resources, so disposal does nothing.
    /// </summary>
    public void Dispose()
    {
    }
}
internal sealed class SelfTestFailedException : Exception
{
    public SelfTestFailedException(string message) : base(message)
    {
    }
}
