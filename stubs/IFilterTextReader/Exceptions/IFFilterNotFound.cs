// Stand-in for IFilterTextReader.Exceptions.IFFilterNotFound (IFilterTextReader package, not served).
namespace IFilterTextReader.Exceptions;

/// <summary>
/// Raised when there is no reader (IFilter) for the file's extension
/// </summary>
public class IFFilterNotFound : Exception
{
    public IFFilterNotFound(string message) : base(message)
    {
    }
}
