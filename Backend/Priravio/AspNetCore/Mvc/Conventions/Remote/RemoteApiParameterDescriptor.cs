using System.Reflection;

namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>One argument of a remote call: its name in the request and where it goes.</summary>
internal sealed class RemoteApiParameterDescriptor
{
    public ParameterInfo ParameterInfo { get; init; }

    public string Name { get; init; }

    public RemoteApiParameterLocation Location { get; init; }
}
