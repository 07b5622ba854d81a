// Obfuscated names of the AI device layer (012) for the readable classes declared in the files of the same name.
// The AI setting as the GPU info service reads it (IAISettingProvider, AiSettingsAccessor over the settings store), and a
// trial inference's time or error.
// The GPU info service is the GPU info provider the predictor registries take (the GPU the AI setting names).
// ONNX Runtime's session options (the web SDK's implicit usings also bring ASP.NET Core's SessionOptions).
global using SessionOptions = Microsoft.ML.OnnxRuntime.SessionOptions;
