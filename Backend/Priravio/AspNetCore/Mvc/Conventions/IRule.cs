namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// A rule naming the types that go with a type (<see cref="RouteAttribute"/>: listed types, the type's own interfaces).
/// </summary>
internal interface IRule
{
    Type[] GetTypes(Type type);
}
