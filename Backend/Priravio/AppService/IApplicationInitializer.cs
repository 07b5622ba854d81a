namespace Priravio.AppService;

/// <summary>
/// Initializes a part of the application once the application's pipeline is built.
/// </summary>
internal interface IApplicationInitializer
{
    Task InitializeAsync(IApplicationBuilder app);
}
