// Stands in for PanGu.Framework.SuperLinkedList<T> of the PanGu segmenter (not served by any registry):
// the list of words that Segment.DoSegment returns. Callers (041 WordTokenUtility) import only the PanGu namespace.
namespace PanGu
{
    public class SuperLinkedList<T> : LinkedList<T>
    {
    }
}
