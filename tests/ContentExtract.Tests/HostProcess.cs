using System.Diagnostics;
using System.Text;

namespace ContentExtract.Tests;

/// <summary>Starts the host program the way its launcher does: the app host in this output folder.</summary>
internal static class HostProcess
{
    public static string FileName => Path.Combine(AppContext.BaseDirectory, "Drasatec.ContentExtract.Host.exe");

    public static async Task<(int exitCode, string stdout, string stderr)> RunAsync(string? stdin, params string[] args)
    {
        var startInfo = new ProcessStartInfo(FileName)
        {
            RedirectStandardInput = stdin != null,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        foreach (var arg in args)
            startInfo.ArgumentList.Add(arg);
        // no core file when the stdin loop ends on its end-of-input exception
        startInfo.Environment["DOTNET_DbgEnableMiniDump"] = "0";

        using var process = Process.Start(startInfo)!;
        var stdout = process.StandardOutput.ReadToEndAsync();
        var stderr = process.StandardError.ReadToEndAsync();
        if (stdin != null)
        {
            await process.StandardInput.WriteAsync(stdin);
            await process.StandardInput.FlushAsync();
            process.StandardInput.Close();
        }
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        await process.WaitForExitAsync(timeout.Token);
        return (process.ExitCode, await stdout, await stderr);
    }
}
