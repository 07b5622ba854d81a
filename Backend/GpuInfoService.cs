/*
 * Answers GPU queries for AI execution using a settings provider, an optional predication tester
 * taken from the service provider, and a device lookup that runs only on Windows. The constructor
 * subscribes to setting changes, and Dispose releases that subscription. InitAsync checks at
 * startup that a configured device exists. The GetConfiguredGpuInfo overloads narrow an AISetting
 * down to its GpuSetting, then use either the explicit device id or the cached allocation.
 * TestAndAllocate fills the allocation cache in _aiPredicationTester, and GetAllocation reuses it;
 * each setting change that alters the GPU section may retest a device through eval_li.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;
using VeltaZa.AI;
using VeltaZa.Backend.AI.Windows;
using VeltaZa.Backend.AI;

internal class GpuInfoService: IAsyncInitService, IDisposable, IGpuInfoProvider
{
    /// <summary>
    /// Null when no tester is registered, which makes TestAndAllocate throw.
    /// </summary>
    private readonly IPredicationTester? _predicationTester;
    private readonly IAISettingProvider?        _settingProvider;
    private readonly IDisposable?        _settingSubscription;
    /// <summary>
    /// Cached allocation, assigned only through TestAndAllocate; once set, GetAllocation returns it
    /// and device-less settings resolve to its hardware.
    /// </summary>
    private GpuAllocationResult? _aiPredicationTester;
    /// <summary>
    /// Holds an eval_li result whose execution time is positive, or the cached allocation's Result
    /// when the new GPU section is null or no GPU is present.
    /// </summary>
    private ExecutionDeviceDescriptor?   _currentTestResult;
    private ILogger<GpuInfoService> _logger;

    public GpuInfoService(IServiceProvider   provider,
        IAISettingProvider? settingProvider,
                                   ILogger<GpuInfoService> logger)
    {
        _settingProvider     = settingProvider;
        _logger              = logger;
        _predicationTester   = provider.GetService<IPredicationTester>();
        // Without a settings provider this stays null, so setting changes are never observed.
        _settingSubscription = _settingProvider?.Subscribe(OnSettingChanged);
    }

    public GpuInfo? TryGetGpuInfo(int deviceId)
    {
        // On other platforms this is always null, so every explicit-device path makes
        // GetRequiredGpuInfo throw there.
        return OperatingSystem.IsWindows() ? GpuDeviceQuery.TryGetDevice(deviceId) : null;
    }
    
    /// <summary>
    /// Returns quietly when settings are missing, the GPU section is absent or disabled, or no GPU
    /// exists; it throws only when a configured device id is not found. The body completes
    /// synchronously.
    /// </summary>
    public async Task InitAsync(IServiceScopeContext setting)
    {
        IAISettingProvider? settingProvider = _settingProvider;
            
        if (settingProvider == null)
        {
            return;
        }
            
        AISetting? priravioSetting = settingProvider.GetSetting();
            
        GpuSetting? gpu = priravioSetting?.Gpu;
            
        if (gpu == null)
        {
            return;
        }

        if (!gpu.Enabled)
        {
            return;
        }
            
        if (!GpuDeviceSelector.HasGpu())
        {
            _logger.LogInformation("[ExecutionDeviceInit] Gpu {0} not exists", gpu.DeviceId);

            return;
        }
            
        _logger.LogInformation("[ExecutionDeviceInit] Gpu {0} enabled, check exiting...", gpu.DeviceId);
            
        int? gpuDeviceId = gpu.DeviceId;
            
        if (gpuDeviceId is not null)
        {
            // Called only for its exception when the device is missing; the result is discarded.
            GetRequiredGpuInfo(gpuDeviceId.Value);

            _logger.LogInformation("[ExecutionDeviceInit] Gpu {0} exists", gpu.DeviceId);
        }

        await Task.CompletedTask;
    }

    public GpuInfo? GetGpuInfo() => GetConfiguredGpuInfo();

    public GpuInfo? GetConfiguredGpuInfo()
    {
        var setting = GetSetting();

        return GetConfiguredGpuInfo(setting);
    }

    public GpuInfo? GetConfiguredGpuInfo(AISetting? setting)
    {
        GpuSetting? gpu = setting?.Gpu;
            
        if (gpu == null)
        {
            return null;
        }
            
        if (!gpu.Enabled)
        {
            return null;
        }

        return GetConfiguredGpuInfo(gpu);
    }

    /// <summary>
    /// Enabled is not checked here. Example: DeviceId 1 gives TryGetGpuInfo(1) even if an
    /// allocation exists; a null DeviceId gives null without an allocation, or the allocated
    /// device's hardware with one.
    /// </summary>
    public GpuInfo? GetConfiguredGpuInfo(GpuSetting? gpu)
    {
        int? gpuDeviceId = gpu?.DeviceId;

        switch (gpuDeviceId)
        {
            case null when _aiPredicationTester is null:
                
                return null;
            
            case null when _aiPredicationTester is not null:

                GpuExecutionDevice? info = _aiPredicationTester.GetAllocatedDeviceInfo();
                
                return info?.Instance.Hardware;
            
            default:
                
                return this.TryGetGpuInfo(gpuDeviceId.Value);
        }
    }
    
    
    public AISetting? GetSetting()
    {
        return _settingProvider?.GetSetting();
    }

    /// <summary>
    /// Unlike the constructor, this throws instead of returning null when the provider is missing.
    /// </summary>
    public IDisposable? eval_a(Action<SettingChange<AISetting>> callback)
    {
        if(_settingProvider == null)
        {
            throw new InvalidOperationException("Required dependency `"+ typeof(IAiSettingRepository).FullName +"` is missing.");
        }
        return _settingProvider.Subscribe(callback);
    }

    /// <summary>
    /// Without createIfMissing and with no cache, AllocateUntested runs on every call and its
    /// result is never stored. With createIfMissing, the test runs once and later calls return the
    /// cached result.
    /// </summary>
    public GpuAllocationResult GetAllocation(bool createIfMissing = false)
    {
        if (_aiPredicationTester != null)
        {
            return _aiPredicationTester;
        }

        if (!createIfMissing)
        {
            return GpuDeviceSelector.AllocateUntested(_logger);
        }
            
        GpuAllocationResult? aiPredicationTester = _aiPredicationTester;
        if (aiPredicationTester == null)
        {
            _aiPredicationTester = aiPredicationTester = TestAndAllocate();
        }

        return aiPredicationTester;
    }

    public GpuAllocationResult? GetCurrentAllocation()
    {
        return _aiPredicationTester;
    }

    /// <summary>
    /// Overwrites any cached allocation, so a repeated call reruns the test.
    /// </summary>
    public GpuAllocationResult TestAndAllocate()
    {
        var predicationTester = _predicationTester;

        if (predicationTester == null)
        {
            throw new BusinessException("PredicationTesterNotFound", "未找到合适的 AI 推理性能测试器", null, null, LogLevel.Warning);
        }
            
        var aiPredicationTester = GpuDeviceSelector.eval_b(predicationTester, _logger);
            
        _aiPredicationTester = aiPredicationTester;
            
        return aiPredicationTester;
    }

    public GpuExecutionDevice eval_li(int deviceId)
    {
        GpuInfo gpuHardwareInfo = GetRequiredGpuInfo(deviceId);
            
        var result = GpuDeviceSelector.eval_a(gpuHardwareInfo, _predicationTester);

        EvalResult abs = result.TestResult!;

        // The memory value is divided by 1024 three times for the GB figure in the message.
        _logger.LogInformation("GPU {0} 测试推理耗时：{1}ms, {2}GB", deviceId, abs.ExecutionTime, gpuHardwareInfo.DedicatedVideoMemory / 1024 / 1024 / 1024);
        
        return result;
    }

    /// <summary>
    /// Wraps TryGetGpuInfo and turns a null into a BusinessException logged at Warning.
    /// </summary>
    private GpuInfo GetRequiredGpuInfo(int deviceId)
    {
        GpuInfo? gpuHardwareInfo = this.TryGetGpuInfo(deviceId);

        if (gpuHardwareInfo == null)
        {
            throw new BusinessException("SpecifiedGpuDeviceNotFound", "指定的GPU设备不存在", null, null, LogLevel.Warning);
        }

        return gpuHardwareInfo;
    }

    public void Dispose()
    {
        this._settingSubscription?.Dispose();
    }

    /// <summary>
    /// If the GPU setting is unchanged by default equality, nothing happens. With a GPU present, a
    /// null id or the already allocated id returns early; any other id is tested. Only a null new
    /// section or a missing GPU reaches the final assignment.
    /// </summary>
    private void OnSettingChanged(SettingChange<AISetting> change)
    {
        GpuSetting? oldGpu = change.OldValue?.Gpu;

        AISetting? value = change.NewValue;

        GpuSetting? gpu = value?.Gpu;

        if (System.Collections.Generic.EqualityComparer<GpuSetting>.Default.Equals(oldGpu, gpu))
        {
            return;
        }
            
        if (gpu != null && GpuDeviceSelector.HasGpu())
        {
            int? deviceId = gpu.DeviceId;

            switch (deviceId)
            {
                case null:
                    
                    return;
                
                default:

                    // With no allocation the right side is null, the comparison is false, and the
                    // device is always tested.
                    if (deviceId.Value == _aiPredicationTester?.GetAllocatedDeviceId())
                    {
                        return;
                    }
                    
                    GpuExecutionDevice info = eval_li(deviceId.Value);

                    // A zero or negative time keeps the previous _currentTestResult.
                    if (info.TestResult!.ExecutionTime > 0)
                    {
                        _currentTestResult = info;
                    }
                    break;
            }
                
            return;
        }

        // Becomes null when nothing has been allocated yet.
        _currentTestResult = _aiPredicationTester?.Result;
    }
}
