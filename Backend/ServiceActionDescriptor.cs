/*
 * Bundles the reflection and routing data for one service action, pairing a method with its
 * implementation counterpart, HTTP verb, route template and parameter list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

sealed class ServiceActionDescriptor
{
    public MethodInfo Method { get; init; }

    public MethodInfo ImplementationMethod { get; init; }

    public Type ServiceType { get; init; }

    public string HttpMethod { get; init; }

    public string RouteTemplate { get; init; }

    public IReadOnlyList<ServiceActionParameter> Parameters { get; init; }
    
    public bool IsEnabled { get; init; }

    public string ActionName { get; init; }
}
