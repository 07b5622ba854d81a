/*
 * Combines a list of equal-length float vectors into one vector, each method reducing every
 * dimension across the list with its own weighting rule. Weights are matched to vectors by index,
 * and every method takes the dimension from the first vector, so an empty list throws. Most
 * methods end by passing the result to Normalize, which gives it unit Euclidean length.
 * WeightedSum, and Weighted, which forwards to it, return the raw weighted sum instead, and
 * ScaledWeightedSum scales inline.
 */
using System;
using System.Linq;
class EmbeddingAggregation
{
    public static float[] Sum(System.Collections.Generic.IList<float[]> vectors)
    {
        int dimension = vectors[0].Length;
        float[] result = new float[dimension];
        for (var d = 0; d < dimension; d++)
        {
            // The index is ignored here, so this is a plain sum of component d, e.g. [1,2] and
            // [3,4] give [4,6] before normalizing.
            result[d] = vectors.Select((vector, index) => vector[d]).Sum();
        }
        return Normalize(result);
    }
    public static float[] Weighted(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        return WeightedSum(vectors, weights);
    }
    public static float[] WeightedSum(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        // d is declared outside the inner loop, so it carries over between vectors.
        for (int d = 0, v = 0; v < vectors.Count; v++)
        {
            float weight = weights[v];
            float[] vector = vectors[v];
            for (; d < dimension; d++)
            {
                result[d] += vector[d] * weight;
            }
            // The inner loop leaves d at dimension, so without this reset only the first vector
            // would be added.
            d = 0;
        }
        return result;
    }
    public static float[] NormalizedWeightedSum(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        for (var d = 0; d < dimension; d++)
        {
            // Example: vectors [1,0] and [0,1] with weights 2 and 1 give [2,1], which is then
            // divided by sqrt(5).
            result[d] = vectors.Select((vector, index) => vector[d] * weights[index]).Sum();
        }
        return Normalize(result);
    }
    public static float[] DoubleWeightedSum(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        for (var d = 0; d < dimension; d++)
        {
            // Each weight counts twice, so weights 2 and 1 contribute 4 and 1.
            result[d] = vectors.Select((vector, index) => vector[d] * weights[index] * weights[index]).Sum();
        }
        return Normalize(result);
    }
    public static float[] WeightedMean(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        float totalWeight = weights.Sum();
        for (var d = 0; d < dimension; d++)
        {
            // For a positive total this division only rescales, so after Normalize the result
            // matches NormalizedWeightedSum.
            result[d] = vectors.Select((vector, index) => vector[d] * weights[index]).Sum() / totalWeight;
        }
        return Normalize(result);
    }
    public static float[] SoftmaxWeightedSum(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        // Softmax in double precision: weights 0 and ln 3 give exponentials 1 and 3, hence weights
        // 0.25 and 0.75.
        var exponentials = weights.Select(weight => Math.Exp(weight)).ToArray();
        var total = exponentials.Sum();
        var softmaxWeights = exponentials.Select(value => (float)(value / total)).ToList();
        for (var d = 0; d < dimension; d++)
        {
            result[d] = vectors.Select((vector, index) => vector[d] * softmaxWeights[index]).Sum();
        }
        return Normalize(result);
    }
    public static float[] ScaledWeightedSum(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        for (var d = 0; d < dimension; d++)
        {
            result[d] = vectors.Select((vector, index) => vector[d] * weights[index]).Sum();
        }
        // Multiplying by the reciprocal length gives the same unit vector that Normalize would.
        var scale = 1f / (float)Math.Sqrt(result.Sum(value => value * value));
        return result.Select(value => value * scale).ToArray();
    }
    public static float[] GeometricMean(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        var dimension = vectors[0].Length;
        float[] result = new float[dimension];
        for (var d = 0; d < dimension; d++)
        {
            // Components are raised to at least 1e-6 so the powers stay defined for zero or
            // negative values; the weighted product is then rooted by the weight total, e.g. 4 and
            // 1 with weights 1 and 1 give sqrt(4) = 2.
            result[d] = (float)Math.Pow(vectors.Select((vector, index) => Math.Pow(Math.Max(vector[d], 1e-6), weights[index])).Aggregate((left, right) => left * right), 1.0 / weights.Sum());
        }
        return Normalize(result);
    }
    public static float[] SquaredWeightMean(System.Collections.Generic.IList<float[]> vectors, System.Collections.Generic.IList<float> weights)
    {
        float totalWeight;
        int dimension = vectors[0].Length;
        float[] result = new float[dimension];
        // Squaring drops the sign of a weight, so -1 and 1 both count as 1.
        var squaredWeights = weights.Select(weight => (float)Math.Pow(weight, 2)).ToList();
        totalWeight = squaredWeights.Sum();
        for (var d = 0; d < dimension; d++)
        {
            result[d] = vectors.Select((vector, index) => vector[d] * squaredWeights[index]).Sum() / totalWeight;
        }
        return Normalize(result);
    }
    public static float[] Normalize(float[] vector)
    {
        // Euclidean length, e.g. [3,4] has length 5 and becomes [0.6,0.8].
        var length = (float)Math.Sqrt(vector.Sum(value => value * value));
        return vector.Select(value => value / length).ToArray();
    }
    public static float[] Scale(float[] vector, float factor)
    {
        // Writes to a new array and leaves the input untouched; the result is not normalized.
        var result = new float[vector.Length];
        for (var i = 0; i < vector.Length; i++)
        {
            result[i] = vector[i] * factor;
        }
        return result;
    }
}
