/*
 * Turns demo-mode options into checks: IsDemoMode is true only when Mode equals DemoMode.Default,
 * and ThrowIfDemoMode and the three eval_ methods all reuse that test. IsExternalAssembly
 * separately classifies an assembly name by path and by the entry assembly's VeltaZa references.
 */
using Microsoft.Extensions.Options;
using Priravio.ErrorHandling;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Priravio.Globalization;

/// <summary>
/// 演示模式服务
/// </summary>
internal class DemoModeService : IAsyncInitService, IDemoModeService
{
    private readonly ILocalize _L;
    /// <summary>
    /// 演示模式（宪法：通过 IOptions 注入）
    /// </summary>
    private DemoModeOptions _demoOptions;

    public DemoModeService(
        IOptions<DemoModeOptions> options,
        Priravio.Globalization.ILocalize<DemoModeService> localizer)
    {
        _L = localizer;
        // Falls back to a fresh DemoModeOptions when options yield none, so _demoOptions is never
        // null after construction.
        _demoOptions = options.Value ?? new DemoModeOptions();
    }

    /// <inheritdoc />
    public DemoModeOptions GetOptions()
    {
        return _demoOptions;
    }

    public Task InitAsync(IServiceScopeContext agent)
    {
        // Needs no setup and completes immediately.
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public void ThrowIfDemoMode()
    {
        if (IsDemoMode()) throw new BusinessException(_L.GetString("演示模式，无法执行此操作"));
    }

    /// <inheritdoc />
    public bool IsDemoMode()
    {
        return _demoOptions?.Mode == DemoMode.Default;
    }

    /// <inheritdoc />
    public bool eval_b9()
    {
        return IsDemoMode();
    }

    /// <inheritdoc />
    public bool eval_ca()
    {
        return IsDemoMode();
    }

    /// <inheritdoc />
    public bool eval_cb()
    {
        return IsDemoMode();
    }

    /// <inheritdoc />
    public bool IsExternalAssembly(string assemblyName)
    {
        // Names under either base directory count as local.
        if (assemblyName.StartsWith(AppDomain.CurrentDomain.BaseDirectory)) return false;
        if (assemblyName.StartsWith(AppContext.BaseDirectory)) return false;

        var ass = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

        // Example: if the entry assembly references VeltaZa.Core, a name containing "VeltaZa.Core"
        // returns false while "Other.Lib" returns true.
        if (!ass.GetReferencedAssemblies().Where(q => q.Name != null && q.Name.StartsWith("VeltaZa")).ToList().Any(m => m.Name != null && assemblyName.Contains(m.Name)))
            return true;

        return false;
    }
}
