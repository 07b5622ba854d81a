internal enum StartupState : int {
	None = 0,
	Pending = 1,
	Started = 9,
	Failed = -1,
}
internal interface IDiagnosticScenarioRunner {
	global::System.Collections.Generic.IReadOnlyList<global::DiagnosticScenarioInfo> GetScenarios();
	global::System.Threading.Tasks.Task RunAsync(string scenarioName, global::DiagnosticRunContext context);
}
internal interface IDiagnosticHost : global::System.IAsyncDisposable {
	global::System.Uri BaseAddress { get; }
	string InstanceId { get; }
}
[global::System.Text.Json.Serialization.JsonConverterAttribute(typeof(global::System.Text.Json.Serialization.JsonStringEnumConverter))]
internal enum DiagnosticRunMode : int {
	Isolated = 0,
	Live = 1,
}
[global::System.Text.Json.Serialization.JsonConverterAttribute(typeof(global::System.Text.Json.Serialization.JsonStringEnumConverter))]
internal enum DiagnosticRunStatus : int {
	Pending = 0,
	Running = 1,
	Succeeded = 2,
	Failed = 3,
}
[global::System.Text.Json.Serialization.JsonConverterAttribute(typeof(global::System.Text.Json.Serialization.JsonStringEnumConverter))]
internal enum DiagnosticStepStatus : int {
	Pending = 0,
	Running = 1,
	Succeeded = 2,
	Failed = 3,
	Skipped = 4,
}
[global::System.Text.Json.Serialization.JsonConverterAttribute(typeof(global::System.Text.Json.Serialization.JsonStringEnumConverter))]
internal enum DiagnosticCheckStatus : int {
	Running = 0,
	Succeeded = 1,
	Failed = 2,
}
internal static class SearchTreeSettingKeys {
	public const string DynamicSearchEngineSources = "SearchTreeDynamicSearchEngineSources";
}
internal enum ProcessingPriority : int {
	Lowest = 0,
	VeryLow = 10,
	Low = 20,
	Normal = 30,
	High = 40,
	VeryHigh = 50,
	Highest = 100,
}
internal interface IAsyncHandler<in TInput, TResult> {
	global::System.Threading.Tasks.Task<TResult> HandleAsync(TInput input);
}
internal enum SearchScope : int {
	All = 0,
	Files = 1,
	Folders = 2,
}
internal interface ISearchSourceHandler {
	bool CanHandle(global::SearchSourceRequest request);
	global::System.Threading.Tasks.Task<global::PagedResult<global::SearchResultItem>> SearchAsync(global::SearchSourceRequest request);
}
internal interface IStartupStatusAppService {
	global::System.Threading.Tasks.Task<global::StartupStatusDetailDto> GetStartupStatusDetail();
	global::System.Threading.Tasks.Task<global::PerformanceModeDto> GetPerformanceMode();
	global::System.Threading.Tasks.Task<global::Microsoft.AspNetCore.Mvc.ApiActionResult<object>> ChangePerformanceMode(global::PerformanceModeDto model);
}
