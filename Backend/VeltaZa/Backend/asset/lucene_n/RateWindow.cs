/*
 * Pairs a count with a time span, immutable after construction.
 */
namespace VeltaZa.Backend.asset.lucene_n;

internal readonly struct RateWindow
{
    public readonly int Count;
    public readonly TimeSpan Window;

    public RateWindow(int count, TimeSpan window)
    {
        Count = count;
        Window = window;
    }
}
