using Collections.Pooled;

namespace VeltaZa.AI.Tokenization;

internal static class SentenceExtensions
{
    /// <summary>
    /// The mean of the token vectors of each sentence, padding left out: <paramref name="output" /> is
    /// [batch, tokens, dim], the result [batch, dim].
    /// </summary>
    public static float[,] MeanPooling(ReadOnlySpan<float> output, ReadOnlySpan<int> dimensions, IReadOnlyList<TokenizationInfo> tokenInfos, float epsilon)
    {
        int batch = dimensions[0], tokens = dimensions[1], dim = dimensions[2];
        var result = new float[batch, dim];
        for (var b = 0; b < batch; b++)
        {
            var mask = tokenInfos[b].AttentionMask;
            float count = 0;
            for (var t = 0; t < tokens; t++)
            {
                if (t >= mask.Length || mask[t] == 0)
                {
                    continue;
                }

                count += mask[t];
                var offset = (b * tokens + t) * dim;
                for (var d = 0; d < dim; d++)
                {
                    result[b, d] += output[offset + d] * mask[t];
                }
            }

            count = Math.Max(count, epsilon);
            for (var d = 0; d < dim; d++)
            {
                result[b, d] /= count;
            }
        }

        return result;
    }

    /// <summary>
    /// Scales each row to unit length (a length below <paramref name="epsilon" /> counts as <paramref name="epsilon" />).
    /// </summary>
    public static float[,] NormalizeL2(float[,] vectors, float epsilon)
    {
        var rows = vectors.GetLength(0);
        var dim = vectors.GetLength(1);
        for (var r = 0; r < rows; r++)
        {
            double sum = 0;
            for (var d = 0; d < dim; d++)
            {
                sum += vectors[r, d] * vectors[r, d];
            }

            var norm = (float)Math.Max(Math.Sqrt(sum), epsilon);
            for (var d = 0; d < dim; d++)
            {
                vectors[r, d] /= norm;
            }
        }

        return vectors;
    }
}
