/*
 * Bundles a query work item with its completion, both fixed at construction, while Error and
 * Result are filled in afterwards.
 */
namespace VeltaZa.Backend.asset.lucene_n;

internal class QueryExecution
{
    public readonly QueryWorkItem WorkItem;
    public readonly QueryCompletion Completion;

    public QueryExecution(QueryWorkItem workItem, QueryCompletion completion)
    {
        WorkItem = workItem;
        Completion = completion;
    }

    public Exception? Error { get; set; }

    public object? Result { get; set; }
}
