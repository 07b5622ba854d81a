/*
 * Runs an external program in a hidden window and wraps its exit code and output text in a
 * gh_eval_zt. The timeout overload does not redirect streams, and kills the process and returns
 * null when the wait runs out. The other overload waits with no limit and captures standard output
 * and error.
 */
using System.Diagnostics;

namespace Sybezo.Backend.FileSystem.ExternalProcessExecutor;

/// <summary>
/// 基础进程执行器实现
/// 提供外部进程调用的核心功能，包括输入输出流处理
/// <para>
/// 模块: 外部进程执行器 - 基础进程管理
/// </para>
/// </summary>
internal partial class gh_eval_avz : gh_eval_av5, gh_eval_bgr
{
    public async Task<gh_eval_zt?> c(string fileName, string workingDirectory, string[] arguments, long timeout)
    {
        using var process = new Process();
        var startInfo = process.StartInfo;
        startInfo.RedirectStandardError = false;
        startInfo.RedirectStandardOutput = false;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        startInfo.CreateNoWindow = true;
        startInfo.FileName = fileName;
        startInfo.WorkingDirectory = workingDirectory;
        gh_eval_abm.eval_a(startInfo.ArgumentList, arguments);
        process.Start();
        // A process that has already exited skips the wait and goes straight to reporting its exit
        // code.
        if (!process.HasExited)
        {
            var exitTask = process.WaitForExitAsync(CancellationToken.None);
            var waitTimeout = gh_eval_avz.eval_b(timeout);
            // A true result ends the whole process tree, including child processes, and yields
            // null instead of an exit code.
            if (await gh_eval_wr.eval_a(exitTask, waitTimeout))
            {
                process.Kill(true);
                return null;
            }
        }

        // Both redirect flags are set to false above, so output and error are empty strings here.
        var output = startInfo.RedirectStandardOutput ? await process.StandardOutput.ReadToEndAsync() : "";
        var error = startInfo.RedirectStandardError ? await process.StandardError.ReadToEndAsync() : "";
        return new gh_eval_zt(process.ExitCode, new gh_eval_zs(output, error, null));
    }

    public async Task<gh_eval_zt> c(string fileName, string workingDirectory, string[] arguments)
    {
        using var process = new Process();
        var startInfo = process.StartInfo;
        // The stream reads below need standard output and error to be redirected by this setup.
        gh_eval_avz.eval_b(startInfo);
        startInfo.FileName = fileName;
        startInfo.WorkingDirectory = workingDirectory;
        gh_eval_abm.eval_a(startInfo.ArgumentList, arguments);
        process.Start();
        // EndOfStream blocks until output arrives or the stream closes. When there is output, both
        // streams are drained at the same time as the wait for exit.
        if (!process.StandardOutput.EndOfStream)
        {
            var earlyOutputTask = process.StandardOutput.ReadToEndAsync();
            var earlyErrorTask = process.StandardError.ReadToEndAsync();
            await process.WaitForExitAsync();
            var earlyOutput = await earlyOutputTask;
            var earlyError = await earlyErrorTask;
            var earlyExitCode = process.ExitCode;
            process.Dispose();
            return new gh_eval_zt(earlyExitCode, new gh_eval_zs(earlyOutput, earlyError, null));
        }

        // This path is reached only after standard output has already closed, so waiting for exit
        // before reading the streams is expected to return.
        await process.WaitForExitAsync();
        var output = await process.StandardOutput.ReadToEndAsync();
        var error = await process.StandardError.ReadToEndAsync();
        return new gh_eval_zt(process.ExitCode, new gh_eval_zs(output, error, null));
    }
}
