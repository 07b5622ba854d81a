namespace Priravio.AspNetCore.Mvc.Conventions;

/// <summary>
/// Where the service convention puts the app services: <c>{RoutePrefix}/{RootPath}/{service}/{action}</c>, the service
/// named after its class less one of <see cref="ServiceNameSuffixes"/>.
/// </summary>
internal class ServiceConventionOptions
{
    public string RoutePrefix { get; set; } = "api";

    public string RootPath { get; set; } = "app";

    public string[] ServiceNameSuffixes { get; set; } = ["AppService", "ApplicationService", "Service"];
}
