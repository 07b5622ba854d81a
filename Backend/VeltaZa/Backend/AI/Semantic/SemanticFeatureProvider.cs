namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Provides the semantic feature and its licensed state.
/// </summary>
internal class SemanticFeatureProvider : IFeatureProvider
{
    private IFeatureLicenseChecker _licenseChecker;
    private FeatureState _state;
    /// <summary>
    /// This name matches the key passed to the license checker in GetState.
    /// </summary>
    private readonly FeatureDescriptor _descriptor = new FeatureDescriptor("SemanticFeature", null, null, 0f, null);

    public SemanticFeatureProvider(IFeatureLicenseChecker licenseChecker)
    {
        _licenseChecker = licenseChecker;
    }

    public FeatureDescriptor Descriptor => _descriptor;

    /// <summary>
    /// Returns the cached feature state, creating it on first use.
    /// </summary>
    public FeatureState GetState()
    {
        // The license is checked only once. Later calls return the cached state even if the
        // license changes.
        if (_state != null)
            return _state;

        var state = new FeatureState(Descriptor);
        state.SetStatus(_licenseChecker.IsEnabled("SemanticFeature") ? FeatureStatus.Enabled : FeatureStatus.Disabled);
        _state = state;
        return state;
    }
}
