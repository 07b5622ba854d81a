/*
 * Holds the current indexing scheduler model and decides on each check whether it must be
 * replaced. The constructor reads settings, a device snapshot and resource profiles, keeps them as
 * the applied baseline, and builds the first model from them through gh_eval_aso.eval_a. eval_ma
 * reloads all three inputs and builds a candidate model. A mode change or a scheduler difference
 * replaces both the baseline and the model and returns a result with a restart reason. Otherwise
 * the caller's model is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.Backend.FileSystem.Services.Indexing;

internal sealed class gh_eval_as6 : gh_eval_as5
{
    private readonly gh_eval_axl settingsProvider;
    private readonly gh_eval_gg settingsSource;
    private readonly IDeviceInfoProvider deviceInfoProvider;
    private readonly gh_eval_asz resourceProfileSource;
    /// <summary>
    /// Baseline inputs are replaced only through SetBaseline, and only when eval_ma detects a
    /// change.
    /// </summary>
    private gh_eval_oy appliedSettings;
    private DeviceInfoSnapshot appliedSnapshot;
    private IndexingResourceProfile[] appliedResources;

    public gh_eval_as6(gh_eval_axl settingsProvider, gh_eval_gg settings, IDeviceInfoProvider deviceInfoProvider, gh_eval_asz disk)
    {
        this.settingsProvider = settingsProvider;
        settingsSource = settings;
        this.deviceInfoProvider = deviceInfoProvider;
        resourceProfileSource = disk;
        appliedSettings = settings.a();
        appliedSnapshot = deviceInfoProvider.GetCurrent();
        appliedResources = disk.eval_a(settingsProvider);
        SetCurrentModel(gh_eval_aso.eval_a(settingsProvider, appliedSettings, appliedSnapshot, appliedResources));
    }

    public gh_eval_ast eval_l9() => currentModel;

    private void SetCurrentModel(gh_eval_ast model)
    {
        currentModel = model;
    }

    /// <summary>
    /// Assigned in the constructor, so eval_l9 never returns the null placeholder.
    /// </summary>
    private gh_eval_ast currentModel = null!;

    public gh_eval_as4 eval_ma(gh_eval_ast incoming)
    {
        // Captured before any SetBaseline call so that the change descriptions show the old
        // values.
        var baselineSettings = appliedSettings;
        var baselineSnapshot = appliedSnapshot;
        var baselineResources = appliedResources;
        var latestSettings = settingsSource.a();
        var latestSnapshot = deviceInfoProvider.GetCurrent();
        var latestResources = resourceProfileSource.eval_a(settingsProvider);
        var reloaded = gh_eval_aso.eval_a(settingsProvider, latestSettings, latestSnapshot, latestResources);
        var baselinePerformanceMode = baselineSettings.Mode;

        // Checked before the scheduler comparison, so a mode change is always reported as a
        // performance change, even when scheduler values also differ.
        if (!baselinePerformanceMode.Equals(latestSettings.Mode))
        {
            SetBaseline(latestSettings, latestSnapshot, latestResources);
            SetCurrentModel(reloaded);
            var performanceChanged = new gh_eval_as4();
            performanceChanged.eval_d(reloaded);
            performanceChanged.eval_d($"Performance changed, restart indexing queue ({DescribeSettingsChange(baselineSettings, latestSettings)})");
            return performanceChanged;
        }

        // Worker, flush and file budget are compared with the caller's model, while the snapshot
        // and resources are compared with the stored baseline. A document budget change counts
        // only when it differs by more than 100000 and gh_eval_as3.eval_g also holds. For example,
        // 250000 against 200000 is ignored.
        if (reloaded.eval_a != incoming.eval_a
            || reloaded.eval_d != incoming.eval_d
            || reloaded.eval_c != incoming.eval_c
            || !Equals(baselineSnapshot, latestSnapshot)
            || !SameResources(baselineResources, latestResources)
            || (Math.Abs(reloaded.eval_b - incoming.eval_b) > 100000
                && gh_eval_as3.eval_g(reloaded.eval_b, incoming.eval_b, 5f)))
        {
            SetBaseline(latestSettings, latestSnapshot, latestResources);
            SetCurrentModel(reloaded);
            var schedulerChanged = new gh_eval_as4();
            schedulerChanged.eval_d(reloaded);
            schedulerChanged.eval_d($"Scheduler changed, restart indexing queue ({DescribeSchedulerChange(incoming, reloaded, baselineSettings, latestSettings)})");
            return schedulerChanged;
        }

        // Neither path detected a change, so the caller's model is kept, not the reloaded one, and
        // the baseline stays as it was.
        SetCurrentModel(incoming);
        var unchanged = new gh_eval_as4();
        unchanged.eval_d(incoming);
        return unchanged;
    }

    private void SetBaseline(gh_eval_oy settings, DeviceInfoSnapshot snapshot, IndexingResourceProfile[] resourceProfiles)
    {
        appliedSettings = settings;
        appliedSnapshot = snapshot;
        appliedResources = resourceProfiles;
    }

    /// <summary>
    /// Order-insensitive comparison by Name, using each profile's own equality. For example, [B, A]
    /// matches [A, B]. A length mismatch fails before any sorting.
    /// </summary>
    private static bool SameResources(IReadOnlyList<IndexingResourceProfile> left, IReadOnlyList<IndexingResourceProfile> right)
    {
        if (left.Count != right.Count)
            return false;

        return left.OrderBy(profile => profile.Name)
            .SequenceEqual(right.OrderBy(profile => profile.Name));
    }

    /// <summary>
    /// Lists all four values whether or not they changed.
    /// </summary>
    private static string DescribeSettingsChange(gh_eval_oy before, gh_eval_oy after)
    {
        return $"mode {before.Mode}->{after.Mode}, parallel {before.ParallelCount}->{after.ParallelCount}, setupWorkers {before.eval_d()}->{after.eval_d()}, indexWorkers {before.eval_e()}->{after.eval_e()}";
    }

    private static string DescribeSchedulerChange(
        gh_eval_ast before,
        gh_eval_ast after,
        gh_eval_oy beforeSettings,
        gh_eval_oy afterSettings)
    {
        // When the restart comes only from the snapshot or resources, no entry is added and the
        // joined text is empty.
        var changes = new List<string>(6);
        if (before.eval_a != after.eval_a)
            changes.Add($"worker {before.eval_a}->{after.eval_a}");
        if (before.eval_d != after.eval_d)
            changes.Add($"flush {before.eval_d}->{after.eval_d}");
        if (before.eval_c != after.eval_c)
            changes.Add($"fileBudget {before.eval_c}->{after.eval_c}");
        if (before.eval_b != after.eval_b)
            changes.Add($"documentBudget {before.eval_b}->{after.eval_b}");
        if (beforeSettings.ParallelCount != afterSettings.ParallelCount)
            changes.Add($"parallel {beforeSettings.ParallelCount}->{afterSettings.ParallelCount}");
        if (beforeSettings.eval_e() != afterSettings.eval_e())
            changes.Add($"indexWorkers {beforeSettings.eval_e()}->{afterSettings.eval_e()}");
        if (beforeSettings.eval_d() != afterSettings.eval_d())
            changes.Add($"setupWorkers {beforeSettings.eval_d()}->{afterSettings.eval_d()}");
        return string.Join(", ", changes);
    }
}
