/*
 * Answers two availability checks from app state and looks up the highest entity Id. The two check
 * classes read their state container synchronously and wrap the bool in an already completed task.
 * The generic operation gives OperationBase a key, HQL text and an execution step, then converts
 * the stored value to a long string. The subclass fixes the entity and key and formats the result.
 */
using System.Threading.Tasks;
using Priravio.Ddd.AppService;
using VeltaZa.Common.Contracts;

namespace VeltaZa.Backend.FileSystem.Operation;

internal class EntryAvailableOperation
{
    private readonly IAppStateContainer<FileSystemEntryState> _stateContainer;

    public EntryAvailableOperation(IAppStateContainer<FileSystemEntryState> stateContainer)
    {
        _stateContainer = stateContainer;
    }

    public Task<bool> GetResultAsyc()
    {
        return Task.FromResult(GetResult());
    }

    public bool GetResult()
    {
        var state = _stateContainer.GetState();
        var values = state?.GetValues();
        // A missing state or value map yields false, so the second GetState call below is only
        // reached when both exist.
        if (values == null) return false;
        return _stateContainer.GetState()!.GetValues().ContainsKey("_");
    }
}

internal class EncryptAvailableOperation
{
    private readonly IAppStateContainer<FileEncryptStateDto> _stateContainer;

    public EncryptAvailableOperation(IAppStateContainer<FileEncryptStateDto> stateContainer)
    {
        _stateContainer = stateContainer;
    }

    public ValueTask<bool> GetResultAsyc()
    {
        var state = _stateContainer.GetState();
        // A null state makes the lifted comparison false; otherwise the result is true only for
        // counts below -1000.
        return ValueTask.FromResult(state?.ProcessedCount < -1000);
    }
}

internal class GetCacheableValueOperation<T> : OperationBase
{
    private readonly string settingKey;

    public GetCacheableValueOperation(IIocResolver iocResolver, string settingKey) : base(iocResolver)
    {
        this.settingKey = settingKey;
    }

    protected override string GetQueryKey()
    {
        return settingKey;
    }

    protected override string GetQuerySql()
    {
        // Sorting by length before the numeric cast ranks string Ids numerically: for "9", "10"
        // and "100", "100" comes first.
        return $"select Id from {typeof(T).FullName} order by length(Id) desc, cast(Id as int) desc";
    }

    protected override Task<dynamic?> DoGetResultAsync(NHibernate.ISession session)
    {
        // Only the top row of that ordering is fetched, which is the largest Id.
        return session.CreateQuery(GetQuerySql()).SetMaxResults(1).UniqueResultAsync<dynamic?>();
    }

    public string GetResult()
    {
        return TypeHelper.ToValueString<long>(base.GetValue());
    }
}

internal class GetCacheableMaxIdOperation(IIocResolver iocResolver) : GetCacheableValueOperation<FileSystemEntity>(iocResolver, "tz_FileSystem")
{
    public string GetResult(in EntryContext input)
    {
        var id = GetResult();
        return TypeHelper.FormatId(id);
    }
}
