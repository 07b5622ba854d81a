using global::System;

namespace VeltaZa.WebApp
{
    /// <summary>
    /// 运行环境的内存信息（GB）
    /// </summary>
    internal static class RuntimeEnvironment
    {
        public static float GetTotalMemorySizeGb() => HardwareInfo.GetTotalMemorySizeGb();

        public static float GetAvailableMemorySizeGb() => HardwareInfo.GetAvailableMemorySizeGb();
    }
}
