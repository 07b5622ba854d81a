/// <summary>
/// One registered supertype implementation.
/// </summary>
internal interface ISupertypeRegistration
{
    System.Type GetImplementationType();
}
