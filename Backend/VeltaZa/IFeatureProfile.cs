namespace VeltaZa;

internal interface IFeatureProfile
{
    FeatureLevel GetLevel();
}
