namespace VeltaZa.Backend.FileSystem.Eval;

/// <summary>
///     Evaluate filter expressions used for inclusion and exclusion of
///     filesystem entities in file-operations.
/// </summary>
internal class FilterEvaluator(gh_eval_a3d filterRepository, gh_eval_a1c entityRepository)
{
    private readonly gh_eval_a3d _filterRepository = filterRepository;
    private readonly gh_eval_a1c _entityRepository = entityRepository;

    /// <summary>
    ///     Evaluates all filters; the expression itself is not consulted.
    /// </summary>
    /// <param name="expression"></param>
    /// <returns>the filter</returns>
    public gh_eval_a25 Evaluate(string expression) => EvaluateAll();

    /// <summary>
    ///     Evaluates all filters found in the database.
    /// </summary>
    /// <returns></returns>
    public gh_eval_a25 EvaluateAll() =>
        new(_filterRepository.eval_j());

    /// <summary>
    ///     Retrieves the parsed <see cref="FilterDefinition" /> filters of the entity with the given name.
    /// </summary>
    /// <returns></returns>
    public gh_eval_a25 GetFiltersFor(string name)
    {
        var filters = _filterRepository.eval_i();

        if (filters == null)
        {
            return null;
        }

        // An empty filter map returns null just like a missing one, so callers cannot tell the two
        // apart, and the entity lookup is skipped.
        if (filters.Count <= 0)
        {
            return null;
        }

        var entity = _entityRepository.eval_c(name, false);

        if (entity == null)
        {
            return null;
        }

        // Filters are keyed by entity Id, not by name, so the name is resolved to an entity first.
        return GetFilters(entity.Id);
    }

    /// <summary>
    ///     Retrieves the parsed <see cref="FilterDefinition" />.
    /// </summary>
    /// <returns></returns>
    public gh_eval_a25 GetFilters(string id)
    {
        if (_filterRepository.eval_i() == null)
        {
            return null;
        }

        if (!_filterRepository.eval_i()
                .TryGetValue(id, out var filters))
        {
            // An id with no entry yields null rather than an empty filter.
            return null;
        }

        return new(filters);
    }
}
