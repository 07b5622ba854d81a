/*
 * Looks up process state items in a reader-writer store and seeds a Redux-style store at startup.
 * Each lookup builds a string key from a query, either normalized or from its Id, then reads the
 * current state's States map.
 */
using Priravio.Data.NHibernate;
using Priravio.Ddd.AppService;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Backend.FileSystem.Internal;

public class ProcessStateCollection
{
    public Dictionary<string, ProcessStateEntry> States { get; init; }
}

[Obsolete]
public class DirectoryProcessStateStore : NhReaderWriterStore<ProcessStoreState>
{
    public DirectoryProcessStateStore() : base(new ProcessStoreState(), LockStrategyTypes.TryRead)
    {
    }

    public ProcessStateItem FindNormalized(ProcessStateQuery query)
    {
        return Find(ProcessStateKeys.Normalize(query));
    }

    public ProcessStateItem Find(ProcessStateQuery query)
    {
        // Only the query's Id forms the key, so its other fields have no effect here, unlike
        // FindNormalized.
        return Find(ProcessStateKeys.FromId(query.Id));
    }

    public ProcessStateItem Find(string key)
    {
        return CollectionHelper.GetValueOrDefault<string, ProcessStateItem>(
            (IDictionary<string, ProcessStateItem>)GetState().States, key);
    }
}

public class ProcessStateStore : ReduxStore<ProcessStoreState>
{
    public override IEnumerable<IReduxAction<ProcessStoreState>> RunInit()
    {
        yield return CreateAction<IUnitOfWork>((state, unitOfWork) =>
        {
            // Changes go onto a clone rather than onto the incoming state.
            var next = state.Clone();
            // Adds an empty object under key "_" to the items read from the incoming state, then
            // stores that collection on the clone.
            next.SetItems(state.GetItems().SetItem("_", new object()));
            return next;
        });
    }
}
