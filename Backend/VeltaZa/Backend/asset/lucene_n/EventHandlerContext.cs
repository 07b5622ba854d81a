namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The context an event handler is called in (see <see cref="MemoryCache"/>'s index-updated handler, which reads nothing of it).
/// </summary>
internal class EventHandlerContext
{
}
