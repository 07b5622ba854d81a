using System.Diagnostics;
using System.Reflection;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.App.Modules.SelfTest;

namespace VeltaZa.Backend.Services;

/// <summary>
/// A back end started for one self-test run: this program again, with a profile of its own in the run's work directory,
/// on a free port (and the port after it for its database, see <see cref="SelfTestHttpPortAllocator"/>), ready once its
/// startup status says the start is complete. Disposing it
/// asks it to shut down (api/startup/shutdown), ends it if it does not, and deletes the work directory.
/// </summary>
internal sealed class IsolatedSelfTestTarget : ISelfTestTarget
{
	private static readonly TimeSpan StartTimeout = TimeSpan.FromMinutes(3);
	private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(60);

	private readonly Process _process;
	private readonly ILogger _logger;

	private IsolatedSelfTestTarget(Process process, Uri baseAddress, string workDirectory, ILogger logger)
	{
		_process = process;
		_logger = logger;
		BaseAddress = baseAddress;
		WorkDirectory = workDirectory;
	}

	public Uri BaseAddress { get; }

	public string WorkDirectory { get; }

	public static async Task<ISelfTestTarget> StartAsync(string name, string workDirectory, Action<string> log, ILogger logger)
	{
		var port = SelfTestHttpPortAllocator.GetNextPort();
		var baseAddress = new Uri($"http://127.0.0.1:{port}/");
		var profileDirectory = Path.Combine(workDirectory, "profile");
		Directory.CreateDirectory(profileDirectory);

		var startInfo = new ProcessStartInfo(Environment.ProcessPath!)
		{
			UseShellExecute = false,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		if (Path.GetFileNameWithoutExtension(Environment.ProcessPath).Equals("dotnet", StringComparison.OrdinalIgnoreCase))
		{
			startInfo.ArgumentList.Add(Assembly.GetEntryAssembly()!.Location);
		}
		startInfo.ArgumentList.Add($"--ProfileDirectory={profileDirectory}");
		startInfo.ArgumentList.Add($"--url=http://127.0.0.1:{port}");

		log($"Starting isolated back end '{name}' at {baseAddress} (profile {profileDirectory})");
		var process = Process.Start(startInfo) ?? throw new InvalidOperationException("Could not start the isolated back end.");
		process.OutputDataReceived += (_, e) => { if (e.Data != null) logger.LogDebug("[{Name}] {Line}", name, e.Data); };
		process.ErrorDataReceived += (_, e) => { if (e.Data != null) logger.LogWarning("[{Name}] {Line}", name, e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();

		var target = new IsolatedSelfTestTarget(process, baseAddress, workDirectory, logger);
		using var client = new HttpClient { BaseAddress = baseAddress, Timeout = TimeSpan.FromSeconds(5) };
		var deadline = DateTime.UtcNow + StartTimeout;
		while (DateTime.UtcNow < deadline)
		{
			if (process.HasExited)
			{
				await target.DisposeAsync();
				throw new InvalidOperationException($"The isolated back end exited with code {process.ExitCode} before it answered.");
			}

			try
			{
				// it answers once the host runs; its start is complete once the boot and the startup initializers are done
				using var response = await client.PostAsync("api/Startup/GetStartupStatusDetail", null);
				if (response.IsSuccessStatusCode)
				{
					using var detail = System.Text.Json.JsonDocument.Parse(await response.Content.ReadAsStringAsync());
					var state = detail.RootElement.GetProperty("startupState");
					var status = state.GetProperty("status").GetString();
					if (status == "Completed")
					{
						log($"Isolated back end '{name}' started at {baseAddress}");
						return target;
					}
					if (status == "Failed")
					{
						await target.DisposeAsync();
						throw new InvalidOperationException($"The isolated back end's start failed: {state.GetRawText()}");
					}
				}
			}
			catch (HttpRequestException)
			{
			}
			catch (TaskCanceledException)
			{
			}

			await Task.Delay(500);
		}

		await target.DisposeAsync();
		throw new TimeoutException($"The isolated back end did not answer at {baseAddress} within {StartTimeout.TotalSeconds:0} s.");
	}

	public async ValueTask DisposeAsync()
	{
		try
		{
			if (!_process.HasExited)
			{
				try
				{
					using var client = new HttpClient { BaseAddress = BaseAddress, Timeout = TimeSpan.FromSeconds(10) };
					using var _ = await client.PostAsync("api/startup/shutdown", null);
				}
				catch (Exception ex)
				{
					_logger.LogWarning(ex, "Shutdown request to the isolated back end at {BaseAddress} failed", BaseAddress);
				}

				using var stop = new CancellationTokenSource(StopTimeout);
				try
				{
					await _process.WaitForExitAsync(stop.Token);
				}
				catch (OperationCanceledException)
				{
					_process.Kill(true);
					await _process.WaitForExitAsync();
				}
			}
		}
		finally
		{
			_process.Dispose();
			try
			{
				Directory.Delete(WorkDirectory, true);
			}
			catch
			{
			}
		}
	}
}
