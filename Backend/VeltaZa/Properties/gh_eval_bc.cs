using VeltaZa.Startup;
using Priravio.Core.Game;

internal class StartupPreparation
{
    private VeltaZa.Startup.PrepareStartupType type;

    public StartupPreparation(VeltaZa.Startup.PrepareStartupType type)
    {
        this.Type = type;
    }

    public VeltaZa.Startup.PrepareStartupType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public static implicit operator bool(StartupPreparation preparation)
    {
        return preparation.IsNew();
    }

    public static implicit operator VeltaZa.Startup.PrepareStartupType(StartupPreparation preparation)
    {
        return preparation.Type;
    }

    public bool IsNew()
    {
        bool b = default(bool);
        switch (this.Type)
        {
            case PrepareStartupType.New:
            case PrepareStartupType.ReNew:
                b = true;
                break;
            default:
                b = false;
                break;
        }
        return b;
    }

    public override string ToString()
    {
        VeltaZa.Startup.PrepareStartupType a = this.Type;
        return a.ToString();
    }
}
internal static class ProcessExtensions
{
    [System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint = "QueryFullProcessImageName")]
    private static extern bool QueryFullProcessImageName([System.Runtime.InteropServices.In] nint processHandle, [System.Runtime.InteropServices.In] uint flags, [System.Runtime.InteropServices.Out] System.Text.StringBuilder exeName, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref uint size);

    public static string GetMainModuleFileName(System.Diagnostics.Process process)
    {
        try
        {
            return process.MainModule?.FileName;
        }
        catch
        {
            return OperatingSystemInfo.IsRunningOnWindows() ? process.QueryImageName(1024) : null;
        }
    }

    public static string QueryImageName(this System.Diagnostics.Process process, int capacity = 1024)
    {
        System.Text.StringBuilder a = new System.Text.StringBuilder(capacity);
        uint b = (uint)(a.Capacity + 1);
        if (QueryFullProcessImageName(process.Handle, 0u, a, ref b))
        {
            return a.ToString();
        }
        return null;
    }
}
internal class DataFolderNames
{
    public const string Ntfs = "Ntfs";

    public const string Database = "Database";

    public const string FileIndex = "FileIndex";

    public const string FastChange = "FastChange";

    public const string Log = "Log";
}
internal class PostgreSqlOutputLogger : System.IDisposable
{
    private readonly ProcessRunner process;

    private readonly Microsoft.Extensions.Logging.ILogger logger;

    public PostgreSqlOutputLogger(ProcessRunner process, Microsoft.Extensions.Logging.ILogger logger)
    {
        this.process = process;
        this.logger = logger;
        process.Process.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(this.OnOutputDataReceived);
        process.Process.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(this.OnErrorDataReceived);
    }

    public static System.Threading.Tasks.TaskCompletionSource<StartupResult> WaitForStartup(ProcessRunner process)
    {
        StartupWatcher watcher = new StartupWatcher();
        watcher.Process = process;
        watcher.Completion = new System.Threading.Tasks.TaskCompletionSource<StartupResult>();
        watcher.Recovering = false;
        watcher.Process.DataReceived += new System.EventHandler<string>(watcher.OnOutputLine);
        return watcher.Completion;
    }

    private static bool IsRecoveryMessage(string line)
    {
        return line.Contains("automatic recovery in progress", System.StringComparison.Ordinal)
            || line.Contains("redo in progress", System.StringComparison.Ordinal)
            || line.Contains("服务没有及时启动", System.StringComparison.Ordinal);
    }

    public void OnErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
    {
        string data = e.Data;
        if (data != null && data.Length > 0)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, e.Data);
        }
    }

    public void OnOutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
    {
        string data = e.Data;
        if (data != null && data.Length > 0)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, e.Data);
        }
    }

    public void Dispose()
    {
        process.Process.OutputDataReceived -= new System.Diagnostics.DataReceivedEventHandler(this.OnOutputDataReceived);
        process.Process.ErrorDataReceived -= new System.Diagnostics.DataReceivedEventHandler(this.OnErrorDataReceived);
    }

    private sealed class StartupWatcher
    {
        public bool Recovering;

        public ProcessRunner Process;

        public System.Threading.Tasks.TaskCompletionSource<StartupResult> Completion;

        internal void OnOutputLine(object sender, string line)
        {
            if (PostgreSqlOutputLogger.IsRecoveryMessage(line))
            {
                Recovering = true;
            }
            if (line.Contains("database system is ready to accept connections", System.StringComparison.OrdinalIgnoreCase))
            {
                Process.DataReceived -= new System.EventHandler<string>(OnOutputLine);
                Completion.SetResult(new StartupResult(Recovering, false));
                return;
            }
            if (line.Contains("database system is shut down", System.StringComparison.OrdinalIgnoreCase))
            {
                Completion.TrySetResult(new StartupResult(false, true));
                return;
            }
            if (line.Contains("received fast shutdown request", System.StringComparison.OrdinalIgnoreCase))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                Completion.TrySetResult(new StartupResult(false, true));
            }
        }
    }
}
internal class StartupResult
{
    public readonly bool Recovered;

    public readonly bool ShutDown;

    public StartupResult(bool recovered, bool shutDown)
    {
        Recovered = recovered;
        ShutDown = shutDown;
    }
}
internal class StartupModeNames
{
    public const string Auto = "auto";

    public const string Fresh = "fresh";

    public const string Normal = "normal";

    public const string Reset = "reset";

    public const string UseExists = "UseExists";
}
// VeltaZa.Properties.Resources is built from 010's GeneratedHelpers_..._k1.g.cs (the fuller copy); this duplicate stays out.
#if DUPLICATE_RESOURCES
namespace VeltaZa.Properties
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("VeltaZa.Properties.Resources", typeof(VeltaZa.Properties.Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string aa
        {
            get
            {
                return VeltaZa.Properties.Resources.ResourceManager.GetString("aa", resourceCulture);
            }
        }
    }
}
#endif
internal interface IStartupPreparation : gh_eval_bfw
{
    System.Threading.Tasks.Task PrepareAsync();

    System.Threading.Tasks.Task StartAsync();

    System.Threading.Tasks.Task<bool> TryRecoverAsync(System.Exception exception);
}
internal enum ServiceState
{
    Stopped,
    Starting,
    Running
}
internal enum StartupOutcome
{
    Unknown,
    Succeeded,
    Failed
}
namespace VeltaZa.Startup
{
    internal enum PrepareStartupType
    {
        Auto,
        Normal,
        New,
        ReNew
    }
}
