using System.Collections.Immutable;
using VeltaZa.Ddd.BasicLibrary.Vmd.Eval;
using VeltaZa.FileSystem;

namespace VeltaZa.Ddd.BasicLibrary.Vmd.Setting
{
    /// <summary>
    /// 性能设置状态：保存的设置、当前生效的性能配置，以及并行度矩阵（CPU 列数、IO 行数与其中的素材）。
    /// </summary>
    internal class PerformanceSettingState
    {
        private int cpuCount;
        private int ioCount;
        private ImmutableArray<gh_eval_gf> fragments = ImmutableArray<gh_eval_gf>.Empty;

        public PerformanceModeSetting Setting { get; set; }

        public PerformanceSettings Current { get; set; }

        public int GetCpuCount() => cpuCount;

        public void SetCpuCount(int value) => cpuCount = value;

        public int GetIoCount() => ioCount;

        public void SetIoCount(int value) => ioCount = value;

        public ImmutableArray<gh_eval_gf> GetFragments() => fragments;

        public void SetFragments(ImmutableArray<gh_eval_gf> value) => fragments = value;

        /// <summary>
        /// 复制当前状态。
        /// </summary>
        public PerformanceSettingState Clone() => (PerformanceSettingState)MemberwiseClone();
    }
}
