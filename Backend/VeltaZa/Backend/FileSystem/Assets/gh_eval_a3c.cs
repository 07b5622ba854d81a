/*
 * Builds IFilterRuleGroup containers through the base factory and changes their rule lists,
 * keeping a database session in step. The methods that take script text or arguments pass them
 * straight to the script provider. Removing a rule first deletes and flushes its stored
 * FilterRuleExpression, then rebuilds the group without it. Adding a rule checks for a duplicate,
 * rebuilds the group with the new rule, and only then saves the rule. ApplyRules is the shared
 * step that writes a new rule list into the group.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.PhysicalFileTunnel.Daemon;
using VeltaZa.Backend.FileSystem.Scripting;
using VeltaZa.Backend.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem.Assets;

internal class FilterRuleGroupFactory : ContainerFactoryBase<IFilterRuleGroup>, gh_eval_a21
{
    private readonly gh_eval_a3d _scriptProvider;
    private readonly gh_eval_bkj _sessionFactory;
    private readonly ILogger _logger;
    private readonly gh_eval_aia<FilterRuleGroupFactory> _localizer;

    /// <summary>
    /// The script provider goes both to the base factory and to the field, so the forwarding
    /// methods below use the same instance as the base.
    /// </summary>
    public FilterRuleGroupFactory(gh_eval_a3d scriptProvider, gh_eval_bhw physicalFileEventRecordFactory,
        gh_eval_bkj sessionFactory, ILogger<FilterRuleGroupFactory> logger,
        gh_eval_aia<FilterRuleGroupFactory> localizer) : base(scriptProvider,
        physicalFileEventRecordFactory)
    {
        _scriptProvider = scriptProvider;
        _sessionFactory = sessionFactory;
        _logger = logger;
        _localizer = localizer;
    }

    public gh_eval_a2y<gh_eval_a24> eval_a(string scriptText)
    {
        return _scriptProvider.eval_d(scriptText);
    }

    public gh_eval_a2y<gh_eval_a24> eval_b(gh_eval_a26 args)
    {
        return _scriptProvider.eval_c(args);
    }

    public gh_eval_a23 nk(string scriptText)
    {
        return _scriptProvider.nk(scriptText);
    }

    public gh_eval_a23 a(in gh_eval_a26 args)
    {
        return _scriptProvider.a(in args);
    }

    /// <summary>
    /// This overload serves callers that do not pass an in argument; its own parameter copy is then
    /// passed by reference to the provider.
    /// </summary>
    public gh_eval_a23 a(gh_eval_a26 args)
    {
        return _scriptProvider.a(in args);
    }

    /// <summary>
    /// This explicit gh_eval_a21 implementation routes interface calls to the public in overload.
    /// </summary>
    gh_eval_a23 gh_eval_a21.a(in gh_eval_a26 args)
    {
        return a(in args);
    }

    public async Task<IFilterRuleGroup> eval_a(gh_eval_a29 request)
    {
        // The stored expression is deleted and flushed before the group is rebuilt. If no row has
        // the request's Id, only the group is changed.
        var session = _sessionFactory.fc();
        var existing = session.Get<FilterRuleExpression>(request.eval_a().Id);
        if (existing != null)
        {
            await session.DeleteAsync(existing);
            await session.FlushAsync();
        }

        return await eval_b<gh_eval_a29>(request, group =>
        {
            // If the group has no rule with the request's Id, a localized error naming that Id is
            // thrown and the group is not rebuilt.
            if (!group.eval_d().Any(rule => rule.Id == request.eval_a().Id))
            {
                throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException(
                    gh_eval_aih.a<gh_eval_aia<FilterRuleGroupFactory>>(_localizer, "找不到指定规则 {0}",
                        new object[] { request.eval_a().Id })));
            }

            return ApplyRules(group, gh_eval_amx.eval_a<FilterRuleExpression>(group.eval_d(),
                rule => rule.Id == request.eval_a().Id));
        }, default);
    }

    public async Task<IFilterRuleGroup> eval_a(gh_eval_a28 request)
    {
        var ruleGroup = await eval_b<gh_eval_a28>(request, group =>
        {
            // A rule counts as a duplicate only when both Expression and SourceId match, so the
            // same expression from another SourceId is accepted.
            if (group.eval_d().Any(rule =>
                    rule.Expression == request.eval_a().Expression &&
                    rule.SourceId == request.eval_a().SourceId))
            {
                throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException(
                    gh_eval_aih.a<gh_eval_aia<FilterRuleGroupFactory>>(_localizer, "重复的规则 {0}",
                        new object[] { request.eval_a().Expression })));
            }

            return ApplyRules(group, group.eval_d().Add(request.eval_a()));
        }, default);
        // Saving runs only after eval_b returns, so a duplicate that throws above is never stored.
        var session = _sessionFactory.fc();

        // 存储到数据库
        await session.SaveAsync(request.eval_a());
        await session.FlushAsync();
        return ruleGroup;
    }

    /// <summary>
    /// Takes the group returned by eval_f and sets two lists on it: the full rule list and a
    /// filtered subset.
    /// </summary>
    private static IFilterRuleGroup ApplyRules(IFilterRuleGroup ruleGroup,
        ImmutableArray<FilterRuleExpression> rules)
    {
        var group = ruleGroup.eval_f();
        group.eval_d(rules);
        // Only rules with a null SourceId go to eval_a. For example, rules A (SourceId null) and B
        // (SourceId 5) give eval_d [A, B] and eval_a [A].
        group.eval_a(rules.Where(rule => rule.SourceId == null).ToImmutableArray());
        return group;
    }
}
