/*
 * Pairs a name with an integer count; EmptyMarker carries no data.
 */
namespace VeltaZa.Backend
{
    internal class NamedCount
    {
        public string Name { get; set; }

        public int Count { get; set; }
    }

    internal class EmptyMarker
    {
    }
}
