/*
 * Turns the image recognition tags stored in a file's metadata into analysis feature points, one
 * per tag, and supplies an aggregator that later combines per-tag vectors into one vector. The
 * handler answers only for sources whose resolve options allow image recognition. The aggregator
 * weights each vector by its tag's ratio, takes the weighted average and writes it back into the
 * same metadata object before wrapping it as a feature vector.
 */
#nullable enable
using VeltaZa.Backend.AI.Semantic.Workspace.Analysis;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition;

internal class FeatureHandler : IAnalysisFeatureHandler, IFileBasedAnalysisFeatureHandler {
    private const int CurrentSchemaVersion = 101;

    public int SchemaVersion {
        get { return 100; }
    }

    public IAnalysisFeatureHandler? GetSourceMatchesFeatureAnalysisHandler(FileSystemSourceDescriptor source) {
        if (!source.ContentResolveOptions.CanImageRecognition()) {
            return null;
        }

        return this;
    }

    public FileAnalysisPayloadResult GetOrBuildFileBasedAnalyze(IAnalysisWorkspaceCollectSession session, FileResolveArtifact artifact, IndexedFileItem? indexedFileItem, FileSystemSourceDescriptor source) {
        var metadata = ImageRecognitionMetadataAccess.FromExtension(artifact.Metadata);
        var tags = metadata?.Tags;
        // Files with no recognition metadata or no tags produce an empty payload, so the
        // aggregator below is never created for them.
        if (tags == null || tags.Count == 0) {
            return FileAnalysisPayloadResult.Empty;
        }

        var featurePoints = tags
            .Select(static item => new Feature
            {
                Tag = item.Tag,
                Ratio = item.Ratio
            })
            .ToArray();
        // Approximates memory use as the total character count of the tag strings.
        var approximateResidentBytes = featurePoints.Sum(static item => item.Tag.Length);
        return new FileAnalysisPayloadResult(
            featurePoints.Length,
            approximateResidentBytes,
            [
                new AnalysisFeaturePayload {
                    SchemaVersion = CurrentSchemaVersion,
                    FeaturePoints = featurePoints,
                    Aggregator = input => {
                        // The weights are the tag ratios in tag order, matched to the input
                        // vectors by index.
                        var vector = PredictedFeatureAggregator(input, tags.Select(static item => item.Ratio).ToArray());
                        metadata.FeatureVector = vector;
                        return [AnalysisFeatureVectorFactory.Create(CurrentSchemaVersion, vector, "")];
                    }
                }
            ]);
    }

    private static float[] PredictedFeatureAggregator(IReadOnlyList<float[]> input, IReadOnlyList<float> weights) {
        if (input.Count == 0) {
            return [];
        }

        // The vector length comes from the first input, so every later vector must be at least
        // that long.
        var vectorLength = input[0].Length;
        var result = new float[vectorLength];
        var totalWeight = 0f;
        var fixedWeight = 1f;
        for (var index = 0; index < input.Count; index++) {
            // Missing or non-positive ratios count as weight 1. For example, vectors [2,4] and
            // [4,8] with ratios 0.5 and 0 get weights 0.5 and 1, for a total of 1.5, which gives
            // [5,10]/1.5 ≈ [3.33,6.67].
            fixedWeight = index < weights.Count && weights[index] > 0f ? weights[index] : 1f;
            totalWeight += fixedWeight;
            var vector = input[index];
            for (var weightIndex = 0; weightIndex < vectorLength; weightIndex++) {
                result[weightIndex] += vector[weightIndex] * fixedWeight;
            }
        }

        if (totalWeight <= 0) {
            return result;
        }

        for (var weightIndex = 0; weightIndex < vectorLength; weightIndex++) {
            result[weightIndex] /= totalWeight;
        }

        return result;
    }
}
