/*
 * Collects startup diagnostics from two sources: messages pushed in through the sink methods, and
 * results from the registered post-startup checks, which are run once after initialization. Pushed
 * messages pile up in a concurrent bag, and each addition replaces the message list with a new
 * snapshot of that bag. AfterInitAsync runs the checks, tags each item with the type of the check
 * that produced it, and then fills the all-results and reported-results arrays. Until it has
 * finished, both result getters return null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Startup.Init;

internal class StartupCheckRunner : IStartupMessageSink, IStartupCheckService, IPostInit
{
    private readonly IPostStartupCheck[] checks;
    private List<StartupCheckRunner.SourcedResult<StartupCheckItem>> results;
    private ConcurrentBag<StartupCheckItem> messageBag = new ConcurrentBag<StartupCheckItem>();
    private StartupCheckItem[] allResults;
    private StartupCheckItem[] reportedResults;
    private List<StartupCheckItem> messages = new List<StartupCheckItem>();
    public StartupCheckRunner(IEnumerable<IPostStartupCheck> checks)
    {
        this.checks = checks.ToArray<IPostStartupCheck>();
    }

    public void AddException(Exception exception)
    {
        this.messageBag.Add(StartupCheckItem.CreateError(exception.Message, exception));
        // Copying the bag gives readers a new list instead of one that is changed under them, but
        // ConcurrentBag does not promise insertion order.
        this.messages = this.messageBag.ToList<StartupCheckItem>();
    }

    public void AddMessage(StartupCheckItem message)
    {
        this.messageBag.Add(message);
        this.messages = this.messageBag.ToList<StartupCheckItem>();
    }

    void IStartupMessageSink.a(LogLevel level, string message, Exception exception)
    {
        this.AddMessage(StartupCheckItem.CreateWithLevel(level, message, exception));
    }

    public StartupCheckItem[] GetAllResults()
    {
        return this.allResults;
    }

    public StartupCheckItem[] GetReportedResults()
    {
        return this.reportedResults;
    }

    private async Task<List<StartupCheckRunner.SourcedResult<StartupCheckItem>>> RunChecksAsync<TCheck>(IServiceScopeContext context) where TCheck : IPostStartupCheck
    {
        List<StartupCheckRunner.SourcedResult<StartupCheckItem>> list = new List<StartupCheckRunner.SourcedResult<StartupCheckItem>>();
        await this.RunChecksAsync<TCheck>(list, context);
        return list;
    }

    private async Task RunChecksAsync<TCheck>(List<StartupCheckRunner.SourcedResult<StartupCheckItem>> list, IServiceScopeContext context) where TCheck : IPostStartupCheck
    {
        // Checks run one at a time, and each is awaited before the next starts. An exception from
        // a check stops the run and leaves the result arrays unset.
        foreach (TCheck check in this.checks.OfType<TCheck>())
        {
            IEnumerable<StartupCheckItem> checkResults = await check.CheckAsync(context);
            if (checkResults != null)
            {
                // Records the runtime type of the check rather than TCheck, so the filter in
                // AfterInitAsync can test which interfaces that check implements.
                list.AddRange(checkResults.Select<StartupCheckItem, StartupCheckRunner.SourcedResult<StartupCheckItem>>(x => new StartupCheckRunner.SourcedResult<StartupCheckItem>(x, check.GetType())));
            }
        }
    }

    public List<StartupCheckItem> GetMessages()
    {
        return this.messages;
    }

    public async Task AfterInitAsync(IServiceScopeContext context)
    {
        this.results = await this.RunChecksAsync<IPostStartupCheck>(context);
        this.allResults = this.results.Select<StartupCheckRunner.SourcedResult<StartupCheckItem>, StartupCheckItem>(x => x.Value).ToArray<StartupCheckItem>();
        // An item is kept if its check implements IAlwaysReportedStartupCheck or its level value
        // is 3 or higher. For example, a level-2 item from an ordinary check is dropped.
        this.reportedResults = this.results.Where<StartupCheckRunner.SourcedResult<StartupCheckItem>>(x => typeof(IAlwaysReportedStartupCheck).IsAssignableFrom(x.Source) || (int)x.Value.Level >= 3).Select<StartupCheckRunner.SourcedResult<StartupCheckItem>, StartupCheckItem>(x => x.Value).ToArray<StartupCheckItem>();
    }

    /// <summary>
    /// Pairs one result with the type that produced it.
    /// </summary>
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
