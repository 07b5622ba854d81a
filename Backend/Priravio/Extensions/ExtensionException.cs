namespace Priravio.Extensions;

/// <summary>
/// An extension could not be loaded (e.g. an extension it depends on was not found).
/// </summary>
public class ExtensionException : Exception
{
    public ExtensionException(string message) : base(message)
    {
    }
}
