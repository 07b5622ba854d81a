// Obfuscated names of the AI device layer (012) for the readable classes declared in the files of the same name.
global using gh_eval_anp = DeviceAvailability;
global using gh_eval_ans = ExecutionDeviceDescriptor;
global using gh_eval_anr = CpuExecutionDevice;
global using gh_eval_anq = GpuExecutionDevice;
global using gh_eval_anm = GpuAllocationResult;
global using gh_eval_anl = GpuDeviceQuery;
// The AI setting as the GPU info service reads it (IAISettingProvider, AiSettingsAccessor over the settings store), and a
// trial inference's time or error.
global using gh_eval_ann = IAISettingProvider;
global using gh_eval_bga = VeltaZa.Backend.AI.IAiSettingRepository;
global using gh_eval_aki = VeltaZa.Backend.AI.EvalResult;
// The GPU info service is the GPU info provider the predictor registries take (the GPU the AI setting names).
global using gh_eval_anw = VeltaZa.AI.IGpuInfoProvider;
// ONNX Runtime's session options (the web SDK's implicit usings also bring ASP.NET Core's SessionOptions).
global using SessionOptions = Microsoft.ML.OnnxRuntime.SessionOptions;
