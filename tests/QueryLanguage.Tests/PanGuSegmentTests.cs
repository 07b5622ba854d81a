using PanGu;
using Xunit;

namespace QueryLanguage.Tests;

public class PanGuSegmentTests
{
    [Fact]
    public void Chinese_text_is_segmented_into_words()
    {
        var words = new Segment().DoSegment("我们在北京大学学习 search 2024").ToList();

        Assert.Contains(words, w => w.Word == "北京大学" && w.WordType == WordType.SimplifiedChinese && w.Position == 3);
        Assert.Contains(words, w => w.Word == "search" && w.WordType == WordType.English);
        Assert.Contains(words, w => w.Word == "2024" && w.WordType == WordType.Numeric);
        Assert.Equal("我们在北京大学学习 search 2024", string.Concat(words.Select(w => w.Word)));
    }
}
