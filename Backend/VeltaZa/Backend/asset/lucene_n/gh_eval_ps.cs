/*
 * Wraps one query work item, fixed once constructed.
 */
namespace VeltaZa.Backend.asset.lucene_n;

internal class QueryEnvelope
{
    public readonly QueryWorkItem WorkItem;

    public QueryEnvelope(QueryWorkItem workItem)
    {
        WorkItem = workItem;
    }
}
