/*
 * Keeps performance-mode state in an async store. Applying a setting writes it into the state,
 * applies a CPU limit, and then persists the result. The two add operations each raise either the
 * CPU count or the IO count by one, append a new fragment, and recompute the current settings.
 * Every state change goes through Update with a function that clones the state and sets values on
 * the copy. The add operations return an UndoableChange whose undo runs the opposite jump on the
 * same fragment instance.
 */
using System;
using VeltaZa.FileSystem;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Redux;
using Priravio.Ddd.AppService;
using VeltaZa.Ddd.BasicLibrary;
using VeltaZa.Ddd.BasicLibrary.Vmd.Eval;
using VeltaZa.Ddd.BasicLibrary.Vmd.Setting;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;

namespace VeltaZa.Backend.Service.Music.Eval
{
    partial class PerformanceModeManager : AsyncStoreAccessor<PerformanceSettingState>, IPerformanceModeManager
    {
        /// <summary>
        /// Persistence store. In this file only ApplySettingAsync saves through it, writing the
        /// whole state after the update has finished.
        /// </summary>
        private readonly PerformanceSettingStore _msst;
        private ILogger _logger;
        /// <summary>
        /// 构造。
        /// </summary>
        /// <param name="appServiceDispatcher"></param>
        /// <param name="msst"></param>
        /// <param name="appService"></param>
        /// <param name="logger"></param>
        public PerformanceModeManager(IAsyncStore<PerformanceSettingState> appServiceDispatcher,
            PerformanceSettingStore msst,
            IDispatcher appService,
            ILogger<PerformanceModeManager> logger)
            : base(appServiceDispatcher, appService)
        {
            _msst = msst;
            _logger=logger;
        }
    

        /// <summary>
        /// 获取当前配置，没有配置时返回空白配置。
        /// </summary>
        /// <returns></returns>
        public PerformanceModeSetting GetSetting()
        {
            // A missing setting yields a fresh blank instance on each call, never null.
            return GetState().Setting ?? new PerformanceModeSetting();
        }

        /// <summary>
        /// 应用配置到状态并保存。
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public async Task ApplySettingAsync(PerformanceModeSetting setting)
        {
            // The CPU limit is applied inside the update function, before the new state is
            // returned. Current is rebuilt from the existing counts with a parallel count of 0,
            // and PerformanceSettings takes the IO count before the CPU count.
            await this.Update<VolumeSourceReference>(new VolumeSourceReference(setting), state =>
            {
                PerformanceModeManager.ApplyCpuLimit(setting, _logger);
                PerformanceSettingState newState = state.Clone();
                newState.Setting = setting;
                newState.Current = new PerformanceSettings(setting, state.GetIoCount(), state.GetCpuCount(), 0);
                return newState;
            }, default(StateUpdateConcurrency));
            // The state is read back after the awaited update, so the saved value already includes
            // the new setting.
            await _msst.SaveAsync(GetState());
        }

        /// <summary>
        /// 处理配置。
        /// </summary>
        public static void ApplyCpuLimit(PerformanceModeSetting profile, Microsoft.Extensions.Logging.ILogger logger)
        {
            // The setting is first converted to a percentage by CpuLimitHelper, and that value is
            // then passed to SetCpuLimitPercent together with the logger.
            var duration = CpuLimitHelper.ToPercentage(profile);
            CpuLimitHelper.SetCpuLimitPercent(duration, logger);
        }
        /// <summary>
        /// 立体跳跃。
        /// </summary>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        /// <param name="element"></param>
        /// <param name="isAdded"></param>
        /// <returns></returns>
        private async Task<PerformanceSettingState> JumpAsync(int deltaX, int deltaY, gh_eval_gf element, bool isAdded)
        {
            return await this.Update(state =>
            {
                return Jump(state, deltaX, deltaY, element, isAdded);
            }, default(StateUpdateConcurrency));
        }

        /// <summary>
        /// 立体跳跃。
        /// </summary>
        /// <param name="state"></param>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        /// <param name="element"></param>
        /// <param name="isAdded"></param>
        /// <returns></returns>
        private static PerformanceSettingState Jump(PerformanceSettingState state, int deltaX, int deltaY, gh_eval_gf element, bool isAdded)
        {
            System.ArgumentNullException.ThrowIfNull(state, nameof(state));

            // x is the CPU count and y the IO count after adding the deltas; no bound is applied
            // to either here.
            int x = state.GetCpuCount() + deltaX;
            int y = state.GetIoCount() + deltaY;
            PerformanceSettings current = new PerformanceSettings(state.Setting, y, x, 0);
            // The divisor is at least 1, so a zero or negative y cannot divide by zero. For
            // example, ParallelCount 7 with y = 3 gives 2. The settings are rebuilt with that
            // quotient only when y > 1, and a negative quotient becomes 1; otherwise the parallel
            // count stays 0.
            var division = current.ParallelCount / (y < 1 ? 1 : y);
            if (y > 1)
            {
                current = new PerformanceSettings(state.Setting, y, x, division < 0 ? 1 : division);
            }
            PerformanceSettingState newState = state.Clone();
            // changes refers to the same object as newState, so the setters below modify the state
            // that is returned.
            PerformanceSettingState changes = newState;
            ImmutableArray<gh_eval_gf> fragments;
            if (!isAdded)
            {
                fragments = state.GetFragments();
                // ImmutableArray.Remove drops the first element equal to the given one and returns
                // the array unchanged if none matches. Undo therefore relies on passing back the
                // very instance that was added.
                changes.SetFragments(fragments.Remove(element));
            }
            else
            {
                fragments = state.GetFragments();
                changes.SetFragments(fragments.Add(element));
            }
           
            changes.SetCpuCount(x);
            changes.SetIoCount(y);
            changes.Current = current;
            return newState;
        }

        /// <summary>
        /// 在左边添加新的配乐素材。
        /// </summary>
        /// <returns></returns>
        public async Task<UndoableChange<PerformanceSettingState>> eval_f()
        {
            var element = new gh_eval_gf();
            var result = await this.JumpAsync(0, 1, element, true);
            // The undo delegate captures the same fragment and reverses the IO increment, blocking
            // until the asynchronous jump completes.
            return new UndoableChange<PerformanceSettingState>(result, () => this.JumpAsync(0, -1, element, false).GetAwaiter().GetResult());
        }

        /// <summary>
        /// 在底下添加新的配乐素材。
        /// </summary>
        /// <returns></returns>
        public async Task<UndoableChange<PerformanceSettingState>> eval_e()
        {
            var element = new gh_eval_gf();
            var result = await this.JumpAsync(1, 0, element, true);
            // Same pattern as eval_f but on the CPU count: one more CPU now, one fewer on undo.
            return new UndoableChange<PerformanceSettingState>(result, () => this.JumpAsync(-1, 0, element, false).GetAwaiter().GetResult());
        }

        /// <summary>
        /// 获取当前的矩阵状态。
        /// </summary>
        /// <returns></returns>
        public PerformanceSettings GetCurrentSettings()
        {
            // Falls back to PerformanceSettings.Default when no current settings have been
            // computed yet.
            return GetState().Current ?? PerformanceSettings.Default;
        }
    }
}
