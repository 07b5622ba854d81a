namespace VeltaZa;

/// <summary>api/app/application: the program's version, as the built <see cref="VersionInfoProvider"/> reads it.</summary>
internal class ApplicationAppService(IServiceProvider serviceProvider) : ApplicationServiceBase(serviceProvider)
{
    public ApplicationVersionInfoDto GetApplicationVersionInfo()
    {
        var info = new VersionInfoProvider(serviceProvider).GetFileVersionInfo();
        return new ApplicationVersionInfoDto
        {
            ProductVersion = info.ProductVersion,
            FileVersion = info.FileVersion,
            ProductName = info.ProductName
        };
    }
}
