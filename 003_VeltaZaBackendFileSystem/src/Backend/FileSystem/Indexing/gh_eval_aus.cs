using System.Linq;

namespace VeltaZa;

internal static class gh_eval_aus
{
    public static gh_eval_brs[] eval_a(gh_eval_e9[] recognitions)
    {
        if (recognitions is null) return null;
        if (!(recognitions.Length > 0)) return null;

        return new gh_eval_brs[]
        {
            new gh_eval_brs
            {
                Kind = gh_eval_brr.HighConfidence,
                RecognitionTags = recognitions.Select(v => new gh_eval_brt
                {
                    Tag = v.Tag,
                    Ratio = v.Ratio
                }).ToArray()
            }
        };
    }
}
