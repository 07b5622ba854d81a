/*
 * Loads a CSV tag dictionary whose first line is a header and whose other lines each give one tag.
 * The constructor calls LoadLabels, which uses GetEndIndex to find the last non-empty line.
 * LoadLabels then fills parallel arrays indexed by tag position: display names, TagLine records
 * and three category index arrays.
 */
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace Wd14.ImageRecognition;

/// <summary>
/// 标签词典
/// </summary>
internal class WdPredictorVocab
{
    public const string LABEL_FILENAME = "selected_tags-CN.csv";
    /// <summary>
    /// 词典数组
    /// </summary>
    public string[] TagNames;
    public int[] RatingIndexes;
    public int[] GeneralIndexes;
    public int[] CharacterIndexes;
    public TagLine[] TagLines;

    /// <summary>
    /// csv 词典路径
    /// </summary>
    /// <exception cref="IOException"></exception>
    public WdPredictorVocab(string csvPath)
    {
        var (tagLines, tagNames, ratingIndexes, generalIndexes, characterIndexes) = LoadLabels(csvPath);
        TagLines = tagLines;
        TagNames = tagNames;
        RatingIndexes = ratingIndexes;
        GeneralIndexes = generalIndexes;
        CharacterIndexes = characterIndexes;
    }


    private static (TagLine[] tagLines, string[] tagNames, int[] ratingIndexes, int[] generalIndexes, int[] characterIndexes) LoadLabels(string csvPath)
    {
        var allLines = File.ReadAllLines(csvPath);
        var idx = GetEndIndex(allLines) + 1;
        var tagLines = new TagLine[idx - 1];
        var names = new string[idx - 1];
        var ratingIndexes = new int[idx - 1];
        var generalIndexes = new int[idx - 1];
        var characterIndexes = new int[idx - 1];
        for (var i = 1; i < idx; i++)
        {
            var j = i - 1;
            var item = allLines[i]; //10344143,girls_x_girls,0,15181,girls x girls
            var splits = item.Split(',');
            // Column 1 holds the tag, with underscores turned into spaces; column 4, when present
            // and non-empty, splits on '|' into the category list, and otherwise the list stays
            // null.
            var tag = splits[1].Replace('_', ' ');
            names[j] = tag;
            string[]? category = null;
            if (splits.Length > 4 && splits[4].Length > 0)
            {
                var split = splits[4];
                category = split.Split('|');
            }
            tagLines[j] = new TagLine(tag, category);

            var categoryInt = int.Parse(splits[2]);
            // Column 2 picks the category array; a matching slot receives its own index j, and
            // slots of non-matching tags keep the default 0.
            switch (categoryInt)
            {
                case 9:
                    ratingIndexes[j] = j;
                    break;
                case 0:
                    generalIndexes[j] = j;
                    break;
                case 4:
                    characterIndexes[j] = j;
                    break;
            }
        }
        return (tagLines, names, ratingIndexes, generalIndexes, characterIndexes);
    }

    private static int GetEndIndex(string[] allLines)
    {
        for (var i = allLines.Length - 1; i > 0; i--)
        {
            if (!string.IsNullOrEmpty(allLines[i]))
            {
                //倒数第一个， 空白
                return i; //到这里的位置
            }
        }
        return -1;
    }
}
