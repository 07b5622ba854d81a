using Microsoft.Extensions.Hosting;

internal class DatabasePaths
{
    public static string GetSchemaScriptPath(IHostEnvironment environment) => Path.Combine(environment.ContentRootPath, "App_Data", "db-schema-setup.sql");

    /// <summary>The file the ContentExtract host reads at start as its self-test (App_Data/Resource/ContentExtract/self-test.txt).</summary>
    public static string GetSelfTestFilePath(IHostEnvironment environment) => Path.Combine(environment.ContentRootPath, "App_Data", "Resource", "ContentExtract", "self-test.txt");
}
