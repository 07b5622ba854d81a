/*
 * Holds a working directory, log file path and command list, which ShellRunner.RunBatchAsync joins
 * into one bash line.
 */
#nullable disable
namespace Priravio.Core.Base.Internal.Eval
{
  internal class ScriptBatch
  {
    public string WorkingDirectory { get; set; }

    public string LogFile { get; set; }

    public string[] Commands { get; set; }
  }
}
