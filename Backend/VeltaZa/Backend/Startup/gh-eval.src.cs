/*
 * Plain data types describe how a backend process is started. StartupOption gathers the database
 * port, backend hosting settings, diagnostic log level, data directory and instance id.
 * BackendProfile pairs it with a profile directory, and BackendProcessAsyncResult bundles a
 * launched process's stream readers, monitor, executable path and options. SimpleOptions hands an
 * already built value to code that expects IOptions.
 */
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Both constant values equal property names used below: AutoSendLogLevel on
/// BackendDiagnosticOption and ProfileDirectory on BackendProfile.
/// </summary>
class DiagDefault
{
	public const string AutoSendLogLevel = "AutoSendLogLevel";
	public const string ProfileDirectory = "ProfileDirectory";
}

internal class DatabaseStartupOption
{
	public int Port { get; set; }
}

internal class BackendStartupOption
{
	public int Port { get; set; }
	public bool RunAsAdmin { get; set; }
	public bool InstallAsService { get; set; }
	public string[] Urls { get; set; }
	public string ServiceName { get; set; }
}

internal class BackendDiagnosticOption
{
	public LogLevel AutoSendLogLevel { get; set; }
}

internal class StartupOption
{
	public bool IsPreview { get; set; }
	public string DataDirectory { get; set; }
	public BackendDiagnosticOption DiagnosticOption { get; set; }
	public DatabaseStartupOption Database { get; set; }
	public BackendStartupOption Backend { get; set; }
	public string AppInstanceId { get; set; }

	/// <summary>
	/// Leaves every nested option null and IsPreview false.
	/// </summary>
	public StartupOption() { }
	
	public StartupOption(string appInstanceId, string dataDirectory, DatabaseStartupOption databaseOption, BackendStartupOption backendOption, BackendDiagnosticOption diagOption, bool isPreview = false)
	{
		IsPreview = isPreview;
		DataDirectory = dataDirectory;
		// A null diagnostic option becomes one set to LogLevel.None, so this constructor never
		// leaves DiagnosticOption null; Database and Backend are stored as given, even if null.
		DiagnosticOption = diagOption ?? new BackendDiagnosticOption { AutoSendLogLevel = LogLevel.None };
		Database = databaseOption;
		Backend = backendOption;
		AppInstanceId = appInstanceId;
	}
}

/// <summary>
/// Value returns the same instance passed in, with no configuration binding.
/// </summary>
internal class SimpleOptions<T>(T value) : IOptions<T> where T : class
{
	private readonly T _value = value;

	public T Value
	{
		get
		{
			return _value;
		}
	}
}

internal class BackendProfile
{
	public string ProfileDirectory { get; set; }
	public StartupOption StartupOption { get; set; }

	public BackendProfile(string profileDir, StartupOption startupOption)
	{
		ProfileDirectory = profileDir;
		StartupOption = startupOption;
	}
}

internal class BackendProcessAsyncResult(StartupOption startupOption, string profileDir, ProcessStreamReader outputReader, ProcessStreamReader errorReader, string executablePath, BackendProcessMonitor monitor)
{
	/// <summary>
	/// The readers and monitor are readonly, while the profile directory, executable path and
	/// options can be reassigned.
	/// </summary>
	public readonly ProcessStreamReader _errorReader = errorReader;
	public readonly ProcessStreamReader _outputReader = outputReader;
	public string _profileDir = profileDir;
	public string _executablePath = executablePath;
	public StartupOption _option = startupOption;
	public readonly BackendProcessMonitor _monitor = monitor;
}
