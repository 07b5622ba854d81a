namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// Names an app service in its routes: <c>api/app/{Name}/...</c> instead of the name taken from the class.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
internal class RemoteServiceAttribute : Attribute
{
    public string Name { get; set; }
}
