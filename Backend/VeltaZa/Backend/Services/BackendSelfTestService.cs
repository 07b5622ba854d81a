/*
 * Exposes self-test scenarios and runs through an app service that forwards each call to
 * SelfTestRunner, and builds the target a run is executed against. Live mode targets the running
 * backend's own base address; any other mode gets an isolated target. Both kinds receive a
 * per-name work directory under the system temp path.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using VeltaZa.Backend.App;

namespace VeltaZa.Backend.Services;

internal class SelfTestAppService(IServiceProvider serviceProvider, SelfTestRunner runner) : AppServiceBase(serviceProvider)
{
	public IReadOnlyList<SelfTestScenario> GetScenarios()
		=> runner.GetAvailableScenarios();

	public Task<SelfTestRunResult> RunAsync(SelfTestRunRequest request)
		=> runner.StartRunAsync(request);

	public Task<SelfTestScenarioResult> RunScenarioAsync(string scenarioName)
		=> runner.GetRunAsync(scenarioName);

	public IReadOnlyList<SelfTestRunResult> GetRecentRuns()
		=> runner.GetRecentRuns();

	// The root's explicit list (AppServiceConventionRegistration) names these actions so.
	public IReadOnlyList<SelfTestScenario> GetAvailableScenarios()
		=> runner.GetAvailableScenarios();

	public Task<SelfTestRunResult> StartRunAsync(SelfTestRunRequest request)
		=> runner.StartRunAsync(request);

	public Task<SelfTestScenarioResult> GetRunAsync(string runId)
		=> runner.GetRunAsync(runId);
}

internal class SelfTestTargetFactory(
	IOptions<HostingOptions> options,
	IHttpContextAccessor httpContextAccessor,
	ILogger<SelfTestTargetFactory> logger)
{
	public async Task<ISelfTestTarget> CreateAsync(
		string name,
		SelfTestMode mode,
		Action<string> log)
	{
		// Every mode other than Live falls through to the isolated target.
		if (mode == SelfTestMode.Live)
		{
			return new LiveSelfTestTarget(
				GetCurrentBaseAddress(),
				GetWorkDirectory(name));
		}

		return await IsolatedSelfTestTarget.StartAsync(
			name,
			GetWorkDirectory(name),
			log,
			logger);
	}

	private Uri GetCurrentBaseAddress()
	{
		// HttpContext is null outside a request, so the configured URLs are the fallback.
		var request = httpContextAccessor.HttpContext?.Request;
		if (request != null)
		{
			return new Uri($"{request.Scheme}://{request.Host}/");
		}

		var url = options.Value.Backend?.Urls?.FirstOrDefault()
			?? throw new InvalidOperationException("Current backend base URL is unavailable.");
		var baseUrl = url
			.Replace("0.0.0.0", "127.0.0.1", StringComparison.OrdinalIgnoreCase)
			.Replace("*", "127.0.0.1", StringComparison.OrdinalIgnoreCase);
		return new Uri(baseUrl.EndsWith('/') ? baseUrl : baseUrl + "/");
	}

	private static string GetWorkDirectory(string name)
	{
		var path = Path.Combine(Path.GetTempPath(), "veltaza-selftest", name);
		// This does nothing if the folder exists, so runs with the same name share it.
		Directory.CreateDirectory(path);
		return path;
	}
}
