/*
 * Wraps System.Diagnostics.Process behind plain object handles: Start launches a child with
 * optional callbacks for stdout lines, stderr lines and exit, and returns the Process for callers
 * to pass back to the wait, kill, id and exit-code methods. Those methods treat an object that is
 * not a Process as absent: they do nothing, return -1 or return false. Other members look
 * processes up by id or describe the current process and its assembly location.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Priravio.Process;

internal class ProcessService
{
    public object Start(string fileName, string arguments, string workingDirectory, IDictionary<string, string>? environments, Action<object, string>? errorDataReceived, Action<object>? exited, Action<object, string>? outputDataReceived)
    {
        System.Diagnostics.Process p = new System.Diagnostics.Process();

        try
        {
            // Redirect the output stream of the child process.
            p.StartInfo.UseShellExecute = false;
            // Do not create the black window.
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WorkingDirectory = workingDirectory;
            p.StartInfo.FileName = fileName;
            p.StartInfo.Arguments = arguments;
            // Stderr is redirected only when an error callback exists, and stdout only when an
            // output callback exists (set below), so streams nobody reads are not piped.
            p.StartInfo.RedirectStandardError = errorDataReceived is not null;

            // Without this the Exited event never fires, so the exited callback would not run.
            p.EnableRaisingEvents = true;

            if (environments is not null)
            {
                using var enumerator = environments.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    var pair = enumerator.Current;
                    // Indexer assignment adds each entry or replaces a variable of the same name
                    // inherited from the current environment.
                    p.StartInfo.Environment[pair.Key] = pair.Value;
                }
            }

            if (outputDataReceived is not null)
            {
                p.StartInfo.RedirectStandardOutput = true;
                // At end of stream the event carries null Data, so the last call passes null
                // despite the ! operator.
                p.OutputDataReceived += (sender, e) => outputDataReceived((sender as System.Diagnostics.Process)!, e.Data!);
            }

            if (errorDataReceived is not null)
                p.ErrorDataReceived += (sender, e) => errorDataReceived((sender as System.Diagnostics.Process)!, e.Data!);

            if (exited is not null)
            {
                p.Exited += (sender, _) =>
                {
                    var process = sender as System.Diagnostics.Process;

                    try
                    {
                        // Waits at most 500 ms before invoking exited; if the wait throws
                        // InvalidOperationException, exited still runs.
                        process!.WaitForExit(500);
                    }
                    catch (InvalidOperationException) { }

                    exited(process!);
                };
            }

            // Start the process.
            p.Start();

            if (errorDataReceived is not null)
                p.BeginErrorReadLine();

            if (outputDataReceived is not null)
                p.BeginOutputReadLine();
        }
        catch (Exception)
        {
            // Disposes the unstarted or partly started process and rethrows the original
            // exception, so the caller gets no handle.
            p.Dispose();
            throw;
        }

        return p;
    }

    public void WaitUntilExit(object process)
    {
        var p1 = process as System.Diagnostics.Process;

        if (p1?.HasExited is true)
            return;

        // Blocks with no timeout; a null p1 makes this a no-op.
        p1?.WaitForExit();
    }

    public void Kill(object process)
    {
        var p = process as System.Diagnostics.Process;

        try
        {
            // Any InvalidOperationException from HasExited or Kill is swallowed, so this never
            // throws that type.
            if (p is { HasExited: false })
                p.Kill();
        }
        catch (InvalidOperationException) { }
    }

    public int GetProcessId(object process)
    {
        if (process is System.Diagnostics.Process p)
            return p.Id;

        return -1;
    }

    public string GetCurrentExecutingFilePath()
        => System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileName;

    public string GetCurrentExecutingDirectoryPath()
        => System.IO.Path.GetDirectoryName(typeof(ProcessService).GetTypeInfo().Assembly.Location)!;

    public int GetCurrenExecutingProcessId()
        => System.Diagnostics.Process.GetCurrentProcess().Id;

    public string GetProcessName(int processId)
        => System.Diagnostics.Process.GetProcessById(processId).ProcessName;

    public IntPtr GetProcessHandle(int processId)
    {
        var handle = System.Diagnostics.Process.GetProcessById(processId).SafeHandle;
        // The caller owns the raw handle, so it must outlive this Process object.
        GC.SuppressFinalize(handle);
        return handle.DangerousGetHandle();
    }

    /// <summary>
    /// Uses the entry assembly, whereas GetCurrentExecutingDirectoryPath uses the assembly
    /// containing this class; the two can differ.
    /// </summary>
    public string GetCurrentExecutingDirectory()
        => System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly()!.Location)!;

    public bool TryGetExitCode(object process, out int exitCode)
    {
        var p = process as System.Diagnostics.Process;

        try
        {
            if (p is {HasExited: true})
            {
                exitCode = p.ExitCode;
                return true;
            }
        }
        catch (InvalidOperationException) { }

        // Reached when the object is not a Process, it has not exited, or reading it threw;
        // exitCode is then 0.
        exitCode = 0;
        return false;
    }

    public void NotifyProcessExit(int processId, Action<object?>? action)
    {
        try
        {
            // GetProcessById throws ArgumentException when no process has this id, and the catch
            // then invokes action with null immediately instead of waiting for an exit.
            var p = System.Diagnostics.Process.GetProcessById(processId);

            p.EnableRaisingEvents = true;
            p.Exited += (sender, _) => action?.Invoke(sender);
        }
        catch (ArgumentException)
        {
            action?.Invoke(null);
        }
    }

    private static readonly string _architecture = "arm";
}
