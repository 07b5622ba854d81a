namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// A source of types for the controller feature: the types it names become controllers.
/// </summary>
internal interface ITypeFinder
{
    ICollection<Type> FindTypes();
}
