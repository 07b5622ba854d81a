/*
 * Creates the image recognition analysis feature once, on first request, and returns that same
 * instance afterwards. The feature is marked available only when the settings enable the
 * ImageRecognition task.
 */
using VeltaZa.Backend.AI.Semantic.Workspace.Analysis;
using Castle.MicroKernel.Registration;

namespace VeltaZa.Backend.AI.ImageRecognition;

/// <summary>
/// 特征集合的分析
/// </summary>
internal class FeatureManager : IAnalysisFeatureManager {
    private IAnalysisSettings _settings;
    private AnalysisFeature? _feature;
    private readonly AnalysisTaskDescriptor _descriptor = new AnalysisTaskDescriptor("ImageRecognition", null, null, 0f, null);

    public FeatureManager(IAnalysisSettings settings) {
        this._settings = settings;
    }

    public AnalysisTaskDescriptor FeatureDescriptor {
        get { return _descriptor; }
    }

    public AnalysisFeature GetFeature() {
        // The settings are read only on the first call, so later changes to the task setting do
        // not alter the cached availability.
        if (_feature != null) {
            return _feature;
        }
        var feature = new AnalysisFeature(FeatureDescriptor);
        feature.Availability = _settings.IsTaskEnabled("ImageRecognition")
            ? AnalysisFeatureAvailability.Available
            : AnalysisFeatureAvailability.Unavailable;
        _feature = feature;
        return feature;
    }
}
