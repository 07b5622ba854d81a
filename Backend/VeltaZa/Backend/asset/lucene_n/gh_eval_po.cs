/*
 * Pairs a Lucene.Net TermStats with a string key; the parameterless constructor leaves both null
 * until the properties are set.
 */
using Lucene.Net.Misc;

namespace VeltaZa.Backend.asset.lucene_n;

internal class TermStatsEntry
{
    private TermStats _stats;

    private string _key;

    public TermStatsEntry()
    {
    }

    public TermStatsEntry(TermStats stats, string key)
    {
        Stats = stats;
        Key = key;
    }

    public TermStats Stats
    {
        get { return _stats; }
        set { _stats = value; }
    }

    public string Key
    {
        get
        {
            return _key;
        }
        set
        {
            _key = value;
        }
    }
}
