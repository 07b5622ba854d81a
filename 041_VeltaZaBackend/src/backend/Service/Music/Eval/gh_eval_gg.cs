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
    partial class gh_eval_gg : gh_eval_bg4<gh_eval_ow>, IPerformanceModeManager
    {
        private readonly gh_eval_ox _msst;
        private ILogger _logger;
        /// <summary>
        /// 构造。
        /// </summary>
        /// <param name="appServiceDispatcher"></param>
        /// <param name="msst"></param>
        /// <param name="appService"></param>
        /// <param name="logger"></param>
        public gh_eval_gg(gh_eval_bhx<gh_eval_ow> appServiceDispatcher,
            gh_eval_ox msst,
            IDispatcher appService,
            ILogger<gh_eval_gg> logger)
            : base(appServiceDispatcher, appService)
        {
            _msst = msst;
            _logger=logger;
        }
    

        /// <summary>
        /// 获取当前配置，没有配置时返回空白配置。
        /// </summary>
        /// <returns></returns>
        public gh_eval_ou eval_bv()
        {
            return eval_ap().Setting ?? new gh_eval_ou();
        }

        /// <summary>
        /// 应用配置到状态并保存。
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public async Task eval_bw(gh_eval_ou setting)
        {
            await this.Update<VolumeSourceReference>(new VolumeSourceReference(setting), state =>
            {
                gh_eval_gg.eval_a(setting, _logger);
                gh_eval_ow newState = state.eval_h();
                newState.Setting = setting;
                newState.Current = new gh_eval_oy(setting, state.eval_e(), state.eval_a(), 0);
                return newState;
            }, default(gh_eval_bhv));
            await _msst.eval_dr(eval_ap());
        }

        /// <summary>
        /// 处理配置。
        /// </summary>
        public static void eval_a(gh_eval_ou profile, Microsoft.Extensions.Logging.ILogger logger)
        {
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
        private async Task<gh_eval_ow> JumpAsync(int deltaX, int deltaY, gh_eval_gf element, bool isAdded)
        {
            return await this.Update(state =>
            {
                return Jump(state, deltaX, deltaY, element, isAdded);
            }, default(gh_eval_bhv));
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
        private static gh_eval_ow Jump(gh_eval_ow state, int deltaX, int deltaY, gh_eval_gf element, bool isAdded)
        {
            System.ArgumentNullException.ThrowIfNull(state, nameof(state));

            int x = state.eval_a() + deltaX;
            int y = state.eval_e() + deltaY;
            gh_eval_oy current = new gh_eval_oy(state.Setting, y, x, 0);
            var division = current.ParallelCount / (y < 1 ? 1 : y);
            if (y > 1)
            {
                current = new gh_eval_oy(state.Setting, y, x, division < 0 ? 1 : division);
            }
            gh_eval_ow newState = state.eval_h();
            gh_eval_ow changes = newState;
            ImmutableArray<gh_eval_gf> fragments;
            if (!isAdded)
            {
                fragments = state.eval_f();
                changes.eval_a(fragments.Remove(element));
            }
            else
            {
                fragments = state.eval_f();
                changes.eval_a(fragments.Add(element));
            }
           
            changes.eval_a(x);
            changes.eval_e(y);
            changes.Current = current;
            return newState;
        }

        /// <summary>
        /// 在左边添加新的配乐素材。
        /// </summary>
        /// <returns></returns>
        public async Task<gh_eval_v9<gh_eval_ow>> eval_f()
        {
            var element = new gh_eval_gf();
            var result = await this.JumpAsync(0, 1, element, true);
            return new gh_eval_v9<gh_eval_ow>(result, () => this.JumpAsync(0, -1, element, false).GetAwaiter().GetResult());
        }

        /// <summary>
        /// 在底下添加新的配乐素材。
        /// </summary>
        /// <returns></returns>
        public async Task<gh_eval_v9<gh_eval_ow>> eval_e()
        {
            var element = new gh_eval_gf();
            var result = await this.JumpAsync(1, 0, element, true);
            return new gh_eval_v9<gh_eval_ow>(result, () => this.JumpAsync(-1, 0, element, false).GetAwaiter().GetResult());
        }

        /// <summary>
        /// 获取当前的矩阵状态。
        /// </summary>
        /// <returns></returns>
        public gh_eval_oy a()
        {
            return eval_ap().Current ?? gh_eval_oy.eval_a;
        }
    }
}
