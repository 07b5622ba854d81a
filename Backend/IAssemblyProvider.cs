/// <summary>
/// Provides a set of assemblies.
/// </summary>
internal interface IAssemblyProvider
{
    System.Collections.Generic.IReadOnlyList<System.Reflection.Assembly> Assemblies { get; }
}
