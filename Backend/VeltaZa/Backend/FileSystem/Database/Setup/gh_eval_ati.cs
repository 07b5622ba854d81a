/*
 * Builds a snapshot of stored setup and delete states for existing sync folders, and removes
 * states for folders that no longer exist. GetSetupStates loads all folders, then splits each
 * state type by folder match and bulk-deletes the unmatched rows. It maps the matched setup and
 * delete states through StateMapper. Write states are only pruned, never returned.
 */
using System.Collections.Immutable;
using NHibernate;
using NHibernate.Linq;

namespace VeltaZa.Backend.FileSystem.Database.Setup;

internal class SetupStateService(
  ISession session,
  StateMapper stateMapper
) : ISetupStateService<SetupStateSnapshot>
{
  public void BeginSetup(SetupStateSnapshot setupStates)
  {
  }

  public Task EndSetup(SetupStateSnapshot setupStates) => Task.CompletedTask;

  private async Task DeleteState<T>(IEnumerable<T> states) where T : SyncFolderState
  {
    var ids = states?.Select(x => x.Id).ToArray();

    // A null or empty input returns without issuing a delete query.
    if (ids is not { Length: > 0 })
      return;

    await session
      .CreateQuery($"delete from {typeof(T)} where Id in (:ids)")
      .SetParameterList("ids", ids)
      .ExecuteUpdateAsync();
  }

  public async Task<SetupStateSnapshot> GetSetupStates()
  {
    var syncFolders = await session.Query<SyncFolder>().ToListAsync() ?? [];

    async Task<ILookup<bool, T>> GetStateLookup<T>() where T : SyncFolderState
    {
      var states = await session.Query<T>().ToListAsync() ?? [];

      // The key is true when the state Id contains any folder Id as a substring. For example, Id
      // "f1/a" matches folder "f1"; states with no match go under false.
      return states.ToLookup(
        state => syncFolders.Any(syncFolder => state.Id.Contains(syncFolder.Id)),
        state => state
      );
    }

    var stateLookup = await GetStateLookup<SetupStatePosition>();
    var setupStates = stateLookup[true];
    await DeleteState(stateLookup[false]);

    var writeStateLookup = await GetStateLookup<WriteStatePosition>();
    await DeleteState(writeStateLookup[false]);

    var deleteStateLookup = await GetStateLookup<DeleteStatePosition>();
    var deleteStates = deleteStateLookup[true];
    await DeleteState(deleteStateLookup[false]);

    var setupStateModels = stateMapper.Map<IEnumerable<SetupStateModel>>(setupStates);
    var deleteStateModels = stateMapper.Map<IEnumerable<DeleteStateModel>>(deleteStates);

    // ToImmutableDictionary throws on duplicate Ids, and a null mapping result gives an empty
    // dictionary.
    return new SetupStateSnapshot()
    {
      SetupStates = setupStateModels?.ToImmutableDictionary(x => x.Id)
        ?? ImmutableDictionary<string, SetupStateModel>.Empty,
      DeleteStates = deleteStateModels?.ToImmutableDictionary(x => x.Id)
        ?? ImmutableDictionary<string, DeleteStateModel>.Empty,
    };
  }
}
