namespace VeltaZa.Backend.App.AutoStartup.Model;

/// <summary>
/// A configured fresh source (FreshlastSnapshot.Sources).
/// </summary>
internal class FreshSource
{
}
