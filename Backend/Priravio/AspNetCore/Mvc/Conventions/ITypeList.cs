namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// The types met so far while a type is described.
/// </summary>
internal interface ITypeList
{
    void Add(Type type);

    bool Contains(Type type);
}
