/// <summary>
/// Holds an empty record as template state: the reducer maps each refresh action to a copy of the
/// current state, the persister hands out a new instance on load and commits an empty
/// read-uncommitted transaction on save, and the two features register the template and global
/// states with a persistent lifetime.
/// </summary>
internal record TemplateState;

internal class TemplateReducer : Reducer<TemplateState> {
    public override System.Collections.Generic.IEnumerable<ReducerHandler<TemplateState>> GetHandlers() {
        return new ReducerHandler<TemplateState>[] { Reducer<TemplateState>.On<RefreshTemplateAction>(new System.Func<TemplateState, RefreshTemplateAction, TemplateState>(this.Reduce)) };
    }

    public TemplateState Reduce(TemplateState state, RefreshTemplateAction action) {
        // The `with` expression builds a new record, but since the record has no members, every
        // copy compares equal to the state it came from.
        return state with { };
    }
}

internal class TemplateStatePersister : IStatePersister<TemplateState> {
    private readonly NHibernate.ISession session;

    public TemplateStatePersister(NHibernate.ISession session) {
        this.session = session;
    }

    public async System.Threading.Tasks.Task<TemplateState> LoadAsync() {
        return new TemplateState();
    }

    public async System.Threading.Tasks.Task SaveAsync(TemplateState state) {
        // The `using` block disposes the transaction once the commit has been awaited, even if the
        // commit throws.
        using (NHibernate.ITransaction transaction = session.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted)) {
            await transaction.CommitAsync(default(System.Threading.CancellationToken));
        }
    }
}

internal class TemplateFeature : Feature<TemplateState> {
    public TemplateFeature() : base(new TemplateState(), StateLifetime.Persistent) {
    }
}

internal class GlobalFeature : SharedFeature<GlobalState> {
    public GlobalFeature() : base(new GlobalState(), StateLifetime.Persistent) {
    }
}

internal class DurationDto {
    public System.TimeSpan Duration { get; set; }
}
