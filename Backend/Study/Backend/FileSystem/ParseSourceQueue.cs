/*
 * Declares a mutable modification counter and an empty periodic task marked with a singleton
 * attribute.
 */
namespace Study.Backend.FileSystem;

internal class QueueState
{
    public uint ModCount;
}

[ServiceConvention.Singleton]
internal class ParseSourceTask : PeriodicTask
{
}
