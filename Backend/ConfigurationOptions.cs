/*
 * Groups the inputs for assembling configuration: an assembly, base path, file name, environment
 * name, environment-variable prefix, user-secrets id and command-line arguments. Each is a plain
 * get/set property over its own field, with no validation.
 */
using System.Reflection;

// ReSharper disable once CheckNamespace
internal class ConfigurationOptions
{
    private Assembly assembly;

    private string basePath, environmentName, environmentVariablesPrefix, userSecretsId;

    private string[] arguments;

    /// <summary>
    /// Only this field has a default. The other reference fields start null until set, so readers
    /// must handle null.
    /// </summary>
    private string fileName = "appsettings";

    public Assembly Assembly
    {
        get => assembly;
        set => assembly = value;
    }

    public string BasePath
    {
        get => basePath;
        set => basePath = value;
    }

    public string FileName
    {
        get => fileName;
        set => fileName = value;
    }

    public string EnvironmentName
    {
        get => environmentName;
        set => environmentName = value;
    }

    public string EnvironmentVariablesPrefix
    {
        get => environmentVariablesPrefix;
        set => environmentVariablesPrefix = value;
    }

    public string UserSecretsId
    {
        get => userSecretsId;
        set => userSecretsId = value;
    }

    public string[] Arguments
    {
        get => arguments;
        set => arguments = value;
    }
}
