/// <summary>
/// The registered supertype implementations.
/// </summary>
internal interface ISupertypeRegistry
{
    System.Collections.Generic.IEnumerable<ISupertypeRegistration> GetRegistrations();
}
