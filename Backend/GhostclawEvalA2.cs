/*
 * Mutable holder for two integers, exposed as public fields.
 */
#nullable disable
internal class IntPair
{
    public int First;
    public int Second;
    public IntPair() { }
}
