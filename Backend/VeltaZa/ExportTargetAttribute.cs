namespace VeltaZa;

/// <summary>
/// Marks a type or member for export to a client (e.g. "Frontend"): the client's type definitions are generated from it.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
internal sealed class ExportTargetAttribute : Attribute
{
    public ExportTargetAttribute(string target) {
        Target = target;
    }

    public string Target { get; }
}
