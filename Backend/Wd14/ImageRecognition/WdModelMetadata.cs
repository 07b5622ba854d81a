using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace Wd14.ImageRecognition;

/// <summary>
/// What a WD14 tagger model knows besides its ONNX graph: the tags of its output scores, in output order, and the
/// indexes of its rating, general and character tags (the label file's categories 9, 0 and 4).
/// </summary>
public class WdModelMetadata
{
    public WdModelMetadata(TagLine[] tagLines, string[] tagNames, int[] ratingIndexes, int[] generalIndexes, int[] characterIndexes)
    {
        TagLines = tagLines;
        TagNames = tagNames;
        RatingIndexes = ratingIndexes;
        GeneralIndexes = generalIndexes;
        CharacterIndexes = characterIndexes;
    }

    public TagLine[] TagLines { get; }

    public string[] TagNames { get; }

    public int[] RatingIndexes { get; }

    public int[] GeneralIndexes { get; }

    public int[] CharacterIndexes { get; }
}
