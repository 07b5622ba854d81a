/*
 * Wraps System.Diagnostics.Process for the backend: it sends console control events to a child,
 * runs commands through ProcessRunner with stdout and stderr redirected, and looks up, watches,
 * kills or waits on processes by id or by object. Methods that take an object act only when it is
 * a Process and otherwise return a neutral value or do nothing. HandleOwners keeps looked-up
 * Process objects referenced, so raw handles handed out by GetProcessHandle stay tied to a live
 * owner. AppendArguments builds a command line from either an argument collection or a raw
 * argument string.
 */
using Priravio.Core;
using Priravio.Core.Game;

internal static class ProcessHelper {
    /// <summary>
    /// Read by OnCancelKeyPress; volatile so a change made on one thread is seen by the thread that
    /// handles the console event.
    /// </summary>
    public static volatile bool SuppressCancelKeyPress;

    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GenerateConsoleCtrlEvent(ProcessHelper.ConsoleCtrlEvent ctrlEvent, int processGroupId);

    /// <summary>
    /// Tries Ctrl+C and then Close, each first with SessionId and then with Id as the group
    /// argument, ignoring return values and exceptions. If the process is still alive, it writes
    /// "{^C}" to standard input. The result is HasExited read at once, with no waiting, so a
    /// process still shutting down reports false.
    /// </summary>
    public static bool TrySendCtrlC(System.Diagnostics.Process process) {
        if (process == null) {
            throw new System.ArgumentNullException("process");
        }

        if (process.HasExited) {
            return true;
        }

        try {
            GenerateConsoleCtrlEvent(ProcessHelper.ConsoleCtrlEvent.CtrlC, process.SessionId);
        } catch (System.Exception) {
        }

        try {
            GenerateConsoleCtrlEvent(ProcessHelper.ConsoleCtrlEvent.CtrlC, process.Id);
        } catch (System.Exception) {
        }

        try {
            GenerateConsoleCtrlEvent(ProcessHelper.ConsoleCtrlEvent.Close, process.SessionId);
        } catch (System.Exception) {
        }

        try {
            GenerateConsoleCtrlEvent(ProcessHelper.ConsoleCtrlEvent.Close, process.Id);
        } catch (System.Exception) {
        }

        if (process.HasExited) {
            return true;
        }

        try {
            // Throws InvalidOperationException when standard input was not redirected; the catch
            // turns that into a no-op.
            process.StandardInput.Write("{^C}");
        } catch (System.Exception) {
        }

        return process.HasExited;
    }

    private static void OnCancelKeyPress(object sender, System.ConsoleCancelEventArgs e) {
        // When the flag is true, setting Cancel keeps the current process running after Ctrl+C.
        e.Cancel = SuppressCancelKeyPress;
    }

    /// <summary>
    /// Blocks on the async runner; GetAwaiter().GetResult() rethrows the original exception rather
    /// than an AggregateException.
    /// </summary>
    public static Priravio.Core.Private.ProcessResult Run(string fileName, string[] arguments) {
        ProcessRunner runner = new ProcessRunner(new System.Diagnostics.ProcessStartInfo {
            FileName = fileName
        }, redirectOutput: true, redirectError: true);
        // ArgumentList is handed to eval_a with the caller's arguments before the runner starts.
        SequenceExtensions.eval_a(runner.StartInfo.ArgumentList, arguments);
        return runner.RunAsync().GetAwaiter().GetResult();
    }

    public static async System.Threading.Tasks.Task<Priravio.Core.Private.ProcessResult> RunAsync(string fileName, string[] arguments) {
        ProcessRunner runner = new ProcessRunner(new System.Diagnostics.ProcessStartInfo {
            FileName = fileName
        }, redirectOutput: true, redirectError: true);
        SequenceExtensions.eval_a(runner.StartInfo.ArgumentList, arguments);
        return await runner.RunAsync();
    }

    public static System.Threading.Tasks.Task<Priravio.Core.Private.ProcessResult> RunAsync(System.Diagnostics.ProcessStartInfo startInfo, System.TimeSpan timeout = default(System.TimeSpan)) {
        ProcessRunner runner = new ProcessRunner(startInfo, redirectOutput: true, redirectError: true);
        // The default timeout is TimeSpan.Zero and is passed through unchanged.
        runner.TimeoutInMilliSeconds = timeout;
        return runner.RunAsync();
    }

    /// <summary>
    /// The arguments string is stored as one raw command line and is not split or quoted here.
    /// </summary>
    public static System.Diagnostics.ProcessStartInfo CreateStartInfo(string workingDirectory, string fileName, string arguments) {
        return new System.Diagnostics.ProcessStartInfo(fileName, arguments) {
            WorkingDirectory = workingDirectory
        };
    }

    public static string GetEntryAssemblyDirectory() {
        return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
    }

    /// <summary>
    /// Keeps each Process referenced so its SafeHandle is not finalized while the raw handle from
    /// GetProcessHandle may still be in use.
    /// </summary>
    private static readonly System.Collections.Concurrent.ConcurrentBag<System.Diagnostics.Process> HandleOwners = new System.Collections.Concurrent.ConcurrentBag<System.Diagnostics.Process>();

    public static nint GetProcessHandle(int processId) {
        // Throws ArgumentException when no process with this id is running.
        System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(processId);
        HandleOwners.Add(process);
        return process.SafeHandle.DangerousGetHandle();
    }

    public static string GetCurrentProcessPath() {
        return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
    }

    public static int GetCurrentProcessId() {
        return System.Diagnostics.Process.GetCurrentProcess().Id;
    }

    public static string GetProcessName(int processId) {
        return System.Diagnostics.Process.GetProcessById(processId).ProcessName;
    }

    /// <summary>
    /// Returns false with exitCode 0 for a non-Process, a process still running, or one that throws
    /// InvalidOperationException, such as a Process with no associated process.
    /// </summary>
    public static bool TryGetExitCode(object process, out int exitCode) {
        System.Diagnostics.Process target = process as System.Diagnostics.Process;
        try {
            if (target != null && target.HasExited) {
                exitCode = target.ExitCode;
                return true;
            }
        } catch (System.InvalidOperationException) {
        }

        exitCode = 0;
        return false;
    }

    /// <summary>
    /// If no process has the id, onExited runs at once with null, so callers see a missing process
    /// as already exited. Otherwise it later receives the Process as sender.
    /// </summary>
    public static void WatchForExit(int processId, System.Action<object> onExited) {
        try {
            System.Diagnostics.Process processById = System.Diagnostics.Process.GetProcessById(processId);
            processById.EnableRaisingEvents = true;
            processById.Exited += (sender, e) => onExited?.Invoke(sender);
        } catch (System.ArgumentException) {
            onExited?.Invoke(null);
        }
    }

    /// <summary>
    /// Does nothing for a non-Process or an exited process; the catch covers a process that exits
    /// between the check and Kill.
    /// </summary>
    public static void Kill(object process) {
        System.Diagnostics.Process target = process as System.Diagnostics.Process;
        try {
            if (target != null && !target.HasExited) {
                target.Kill();
            }
        } catch (System.InvalidOperationException) {
        }
    }

    public static int GetProcessId(object process) {
        if (process is System.Diagnostics.Process target) {
            return target.Id;
        }

        // -1 marks an object that is not a Process.
        return -1;
    }

    public static void WaitForExit(object process) {
        if (process is System.Diagnostics.Process target && !target.HasExited) {
            // Waits with no timeout.
            target.WaitForExit();
        }
    }

    /// <summary>
    /// A non-empty argument collection takes precedence, and each entry is quoted through
    /// ArgumentQuoting; otherwise the raw Arguments string is used as given. For example, with
    /// "app.exe" already in the builder and Arguments "-x 1", a space is appended before the string
    /// goes to eval_f.
    /// </summary>
    private static void AppendArguments(
      ref PooledStringBuilder builder,
      ref ProcessHelper.StartInfoScope startInfoScope,
      ref ProcessHelper.ArgumentsScope argumentsScope) {
        if (argumentsScope.Arguments != null && argumentsScope.Arguments.Count > 0) {
            foreach (string argument in argumentsScope.Arguments) {
                ArgumentQuoting.AppendArgument(ref builder, argument);
            }

            return;
        }

        if (string.IsNullOrEmpty(startInfoScope.StartInfo.Arguments)) {
            return;
        }

        if (builder.GetLength() > 0) {
            builder.Append(' ');
        }

        builder.eval_f(startInfoScope.StartInfo.Arguments);
    }

    /// <summary>
    /// Values follow the Win32 console control event codes.
    /// </summary>
    private enum ConsoleCtrlEvent {
        CtrlC = 0,
        CtrlBreak = 1,
        Close = 2,
        Logoff = 5,
        Shutdown = 6,
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct StartInfoScope {
        public System.Diagnostics.ProcessStartInfo StartInfo;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct ArgumentsScope {
        public System.Collections.ObjectModel.Collection<string> Arguments;
    }
}
