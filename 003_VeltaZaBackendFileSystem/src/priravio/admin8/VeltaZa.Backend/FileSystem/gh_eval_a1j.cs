using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Immutable;
using System.Linq;

internal partial class gh_eval_a1j(gh_eval_a1m A_0, gh_eval_bhw A_1, Microsoft.Extensions.Logging.ILogger<gh_eval_a1j> A_2, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory A_3, Microsoft.AspNetCore.SignalR.IHubContext<gh_eval_a9> A_4) : gh_eval_bg4<gh_eval_a1l>((gh_eval_bhx<gh_eval_a1l>)A_0, A_1), gh_eval_a1g, gh_eval_bgp, gh_eval_ob {
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory = A_3;
    private readonly gh_eval_a1m store = A_0;
    private readonly Microsoft.Extensions.Logging.ILogger<gh_eval_a1j> logger = A_2;
    private readonly Microsoft.AspNetCore.SignalR.IHubContext<gh_eval_a9> hubContext = A_4;

    public void b5(gh_eval_abb A_0)
    {
    }

    public Task<gh_eval_a1l> eval_a(gh_eval_a1n A_0) => base.Update(A_0, state => {
        hubContext.Clients.All.SendAsync("Volume/VolumeChanged", (object)A_0);

        var volume = A_0.Volume;
        var existing = state?.Volumes.FirstOrDefault(i => i.Name == volume.Name);

        if (existing is not null && !ReferenceEquals(existing, volume))
        {
            existing.Status = volume.Status;
        }

        switch (A_0.Change)
        {
            case gh_eval_a1o.Updated:
                return state;

            case gh_eval_a1o.Added:
            case gh_eval_a1o.Mounted:
            case gh_eval_a1o.Ready:
            {
                if (existing is not null) return state;

                var updated = new gh_eval_a1l { Volumes = state.Volumes.Add(volume) };
                return updated;
            }

            default:
                throw new ArgumentOutOfRangeException();
        }
    }, default);

    public async IAsyncEnumerable<gh_eval_be8> eval_lw(gh_eval_abb A_0, gh_eval_be0 A_1)
    {
        yield return new gh_eval_be7<gh_eval_v4>("VolumeChangeDetect", gh_eval_bfp.eval_a("磁盘挂载变更检测"), RunDetectionAsync);
    }

    public gh_eval_oi? eval_a(DirectoryInfo A_0) => eval_a(A_0.FullName);

    public gh_eval_oi? eval_a(string? A_0)
    {
        var root = Path.GetPathRoot(A_0);
        return eval_ap()
            .Volumes
            .FirstOrDefault(new Func<gh_eval_oi, bool>((item) => gh_eval_ac4.eval_b(item.Name, root) == 0));
    }

    public gh_eval_oi[] a() => eval_ap().Volumes.Where(item => item.IsReady() && item.DriveFormat.ToUpper() == "NTFS").ToArray();

    private Task<gh_eval_v4> RunDetectionAsync(gh_eval_bet A_0) => Task.Run(async () => await eval_b(A_0), A_0.eval_e().eval_ae());

    internal static void eval_a(gh_eval_oi[] A_0)
    {
    }
}
