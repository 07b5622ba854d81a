/*
 * Wraps recognition tags in a single high-confidence evidence item, copying each tag's name and
 * ratio.
 */
using System.Linq;

namespace VeltaZa;

internal static class SearchEvidenceFactory
{
    public static SearchEvidence[] FromRecognitionTags(RecognitionTag[] recognitions)
    {
        // Null or empty input gives null, not an empty array, so callers must check for null.
        if (recognitions is null) return null;
        if (!(recognitions.Length > 0)) return null;

        return new SearchEvidence[]
        {
            new SearchEvidence
            {
                Kind = SearchEvidenceKind.HighConfidence,
                RecognitionTags = recognitions.Select(v => new SearchEvidenceTag
                {
                    Tag = v.Tag,
                    Ratio = v.Ratio
                }).ToArray()
            }
        };
    }
}
