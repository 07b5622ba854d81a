/*
 * Plain data row linking a user identifier to a path, with version and row-version counters and
 * UTC creation and setup timestamps.
 */
using System;
using VeltaZa.QueryLanguage.Infrastructure;

namespace VeltaZa.Backend.QuickLearn;
internal class UserQuickLearnFavorite : BaseRowVersionEntity, ICreatedAtUtc, ISetupAtUtc
{
    public string Id { get; set; }
    public string UserId { get; set; }
    public int Version { get; set; }
    public int RowVersion { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime SetupAtUtc { get; set; }
    public string Path { get; set; }
}
