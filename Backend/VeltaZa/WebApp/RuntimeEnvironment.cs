using global::System;

namespace VeltaZa.WebApp
{
    /// <summary>
    /// 运行环境的内存信息（GB）
    /// </summary>
    internal static class RuntimeEnvironment
    {
        public static float GetTotalMemorySizeGb() => gh_eval_bek.GetTotalMemorySizeGb();

        public static float GetAvailableMemorySizeGb() => gh_eval_bek.GetAvailableMemorySizeGb();
    }
}
