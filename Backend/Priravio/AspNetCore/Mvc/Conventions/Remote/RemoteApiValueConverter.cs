using Priravio.AspNetCore.Mvc.Conventions.Internal.Proxies;

namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>Values of remote calls: the type a result is read as, and arguments written into routes and queries.</summary>
internal static class RemoteApiValueConverter
{
    /// <summary>The concrete type a declared result type is read as (interfaces of collections and pages).</summary>
    public static Type UnwrapType(Type type) => ProxyActionMetadataResolver.UnwrapResultType(type);

    /// <summary>An argument as invariant text.</summary>
    public static string ToInvariantString(object? value) => ProxyActionMetadataResolver.FormatValue(value);
}
