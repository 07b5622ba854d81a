/*
 * Holds one mutable int in a public field, shareable by reference.
 */
namespace VeltaZa.Backend.asset.lucene_n;

internal class CounterSlot
{
    public int Value;
}
