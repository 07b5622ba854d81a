/*
 * Holds two init-only, string-keyed immutable dictionaries in one record; both start empty, so a
 * default instance needs no setup.
 */
using System.Collections.Immutable;
using VeltaZa.Backend.FileSystem.Contracts.Enums;

namespace VeltaZa.Backend.FileSystem.Contracts.AppServices.DirectoryProcess.Queries;

internal record DirectoryProcessAggregatedState
{
    public ImmutableDictionary<string, gh_eval_axg> States { get; init; } = ImmutableDictionary<string, gh_eval_axg>.Empty;

    /// <summary>
    /// Values are typed as object, so readers must cast each entry themselves.
    /// </summary>
    public ImmutableDictionary<string, object> LicenseStates { get; init; } = ImmutableDictionary<string, object>.Empty;
}
