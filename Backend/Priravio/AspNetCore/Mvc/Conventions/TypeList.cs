namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The types met so far while a type is described (<see cref="DisplayName"/>), each kept once.
/// </summary>
internal class TypeList : ITypeList
{
    private readonly HashSet<Type> types = new();

    public void Add(Type type) => types.Add(type);

    public bool Contains(Type type) => types.Contains(type);
}
