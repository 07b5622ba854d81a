using Microsoft.Extensions.Hosting;

internal class DatabasePaths
{
    public static string GetSchemaScriptPath(IHostEnvironment environment) => Path.Combine(environment.ContentRootPath, "App_Data", "db-schema-setup.sql");
}
