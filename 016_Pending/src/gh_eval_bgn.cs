using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Startup.Init;

internal class gh_eval_bgn : gh_eval_ww, gh_eval_aaq, IPostInit
{
    private readonly gh_eval_bgl[] checks;
    private List<gh_eval_bgn.SourcedResult<gh_eval_bgo>> results;
    private ConcurrentBag<gh_eval_bgo> messageBag = new ConcurrentBag<gh_eval_bgo>();
    private gh_eval_bgo[] allResults;
    private gh_eval_bgo[] reportedResults;
    private List<gh_eval_bgo> messages = new List<gh_eval_bgo>();
    public gh_eval_bgn(IEnumerable<gh_eval_bgl> checks)
    {
        this.checks = checks.ToArray<gh_eval_bgl>();
    }

    public void eval_px(Exception exception)
    {
        this.messageBag.Add(gh_eval_bgo.eval_a(exception.Message, exception));
        this.messages = this.messageBag.ToList<gh_eval_bgo>();
    }

    public void eval_a(gh_eval_bgo message)
    {
        this.messageBag.Add(message);
        this.messages = this.messageBag.ToList<gh_eval_bgo>();
    }

    void gh_eval_ww.a(LogLevel level, string message, Exception exception)
    {
        this.eval_a(gh_eval_bgo.b(level, message, exception));
    }

    public gh_eval_bgo[] eval_c()
    {
        return this.allResults;
    }

    public gh_eval_bgo[] eval_b()
    {
        return this.reportedResults;
    }

    private async Task<List<gh_eval_bgn.SourcedResult<gh_eval_bgo>>> RunChecksAsync<TCheck>(gh_eval_abb context) where TCheck : gh_eval_bgl
    {
        List<gh_eval_bgn.SourcedResult<gh_eval_bgo>> list = new List<gh_eval_bgn.SourcedResult<gh_eval_bgo>>();
        await this.RunChecksAsync<TCheck>(list, context);
        return list;
    }

    private async Task RunChecksAsync<TCheck>(List<gh_eval_bgn.SourcedResult<gh_eval_bgo>> list, gh_eval_abb context) where TCheck : gh_eval_bgl
    {
        foreach (TCheck check in this.checks.OfType<TCheck>())
        {
            IEnumerable<gh_eval_bgo> checkResults = await check.eval_nd(context);
            if (checkResults != null)
            {
                list.AddRange(checkResults.Select<gh_eval_bgo, gh_eval_bgn.SourcedResult<gh_eval_bgo>>(x => new gh_eval_bgn.SourcedResult<gh_eval_bgo>(x, check.GetType())));
            }
        }
    }

    public List<gh_eval_bgo> eval_a()
    {
        return this.messages;
    }

    public async Task eval_py(gh_eval_abb context)
    {
        this.results = await this.RunChecksAsync<gh_eval_bgl>(context);
        this.allResults = this.results.Select<gh_eval_bgn.SourcedResult<gh_eval_bgo>, gh_eval_bgo>(x => x.Value).ToArray<gh_eval_bgo>();
        this.reportedResults = this.results.Where<gh_eval_bgn.SourcedResult<gh_eval_bgo>>(x => typeof(gh_eval_bgm).IsAssignableFrom(x.Source) || (int)x.Value.a >= 3).Select<gh_eval_bgn.SourcedResult<gh_eval_bgo>, gh_eval_bgo>(x => x.Value).ToArray<gh_eval_bgo>();
    }

    private struct SourcedResult<T0>
    {
        public T0 Value;
        public Type Source;

        public SourcedResult(T0 value, Type source)
        {
            this.Value = value;
            this.Source = source;
        }
    }
}
