namespace VeltaZa.WebApp;

/// <summary>
/// Patches the web app's index page with what the web app must know of this back end.
/// </summary>
public interface IWebAppManager
{
    Task<bool> TryPatchAsync(string sourceIndexPath, string targetIndexPath);
}
