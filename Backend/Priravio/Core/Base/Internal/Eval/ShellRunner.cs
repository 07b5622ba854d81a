/*
 * Builds start settings for bash, cmd.exe or a given executable and passes them to
 * ProcessHelper.RunAsync, returning its ProcessResult. RunBatchAsync sends every command in a
 * ScriptBatch's output to the batch's log file.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;

#nullable disable
namespace Priravio.Core.Base.Internal.Eval
{
  internal class ShellRunner
  {
    public static async Task<Priravio.Core.Private.ProcessResult> RunBatchAsync(ScriptBatch batch, TimeSpan timeout = default (TimeSpan))
    {
      string workingDirectory = batch.WorkingDirectory;
      // The last command also gets this suffix: Commands ["a","b"] with LogFile "out.txt" give "a
      // >> out.txt;b >> out.txt;".
      string separator = " >> " + batch.LogFile + ";";
      return await ShellRunner.RunBashAsync(workingDirectory, string.Join(separator, batch.Commands) + separator, timeout);
    }

    public static async Task<Priravio.Core.Private.ProcessResult> RunCmdAsync(string workingDirectory, string command, TimeSpan timeout)
    {
      return await ProcessHelper.RunAsync(ShellRunner.CreateCmdStartInfo(workingDirectory, command), timeout);
    }

    public static ProcessStartInfo CreateCmdStartInfo(string workingDirectory, string command)
    {
      return ProcessHelper.CreateStartInfo(workingDirectory, "cmd.exe", "/c \"" + command + "\"");
    }

    public static async Task<Priravio.Core.Private.ProcessResult> RunBashAsync(
      string workingDirectory,
      string command,
      TimeSpan timeout)
    {
      // The whole command goes to bash inside double quotes after -c.
      ProcessStartInfo startInfo = ProcessHelper.CreateStartInfo(workingDirectory, "bash", "-c \"" + command + "\"");
      return await ProcessHelper.RunAsync(startInfo, timeout);
    }

    public static async Task<Priravio.Core.Private.ProcessResult> RunAsync(
      string workingDirectory,
      string fileName,
      string arguments)
    {
      ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments)
      {
        WorkingDirectory = workingDirectory
      };
      // TimeSpan.Zero is always passed, and ProcessHelper.CreateStartInfo is not used, so only
      // WorkingDirectory is set here.
      return await ProcessHelper.RunAsync(startInfo, System.TimeSpan.Zero);
    }
  }
}
