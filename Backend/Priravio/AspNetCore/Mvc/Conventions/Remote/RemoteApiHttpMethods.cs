namespace Priravio.AspNetCore.Mvc.Conventions.Remote;

/// <summary>HTTP verbs of remote calls.</summary>
internal static class RemoteApiHttpMethods
{
    public static HttpMethod ToHttpMethod(string method) => HttpMethod.Parse(method);
}
