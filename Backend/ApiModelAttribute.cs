using System;

/// <summary>
/// Marks a class as a model of the HTTP API.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
internal class ApiModelAttribute : Attribute
{
}
