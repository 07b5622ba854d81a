// Stands in for PanGu.WordType of the PanGu segmenter (not served by any registry): the kind of a segmented word.
namespace PanGu
{
    public enum WordType
    {
        None = 0,
        English = 1,
        SimplifiedChinese = 2,
        TraditionalChinese = 3,
        Numeric = 4,
        Symbol = 5,
        Space = 6,
        Synonym = 7,
    }
}
