namespace VeltaZa;

/// <summary>How much of the program is on: the semantic text search (TextSpanAppService) only at <see cref="Full"/>.</summary>
internal enum FeatureLevel
{
    Basic,
    Full
}
