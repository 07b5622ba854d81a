namespace Priravio.ServiceConvention;

/// <summary>
/// Marks a class the container makes (an app service the service convention hands requests to).
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class IocAttribute : Attribute
{
}
