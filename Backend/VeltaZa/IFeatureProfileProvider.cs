namespace VeltaZa;

/// <summary>The program's feature profile; when none is registered every feature is on.</summary>
internal interface IFeatureProfileProvider
{
    IFeatureProfile GetProfile();
}
