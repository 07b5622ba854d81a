namespace VeltaZa;

/// <summary>
/// Marks a type as a data transfer object: it is sent as it is to clients (HTTP answers, hub messages).
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
internal sealed class TransferObjectAttribute : Attribute
{
}
