using Microsoft.Extensions.Configuration;
using Priravio.Startup;
using Xunit;

namespace Backend.Tests;

public class StartupProfilePathsTests
{
    [Fact]
    public void GetConfig_takes_the_ProfileDirectory_setting_without_quotes_and_SetConfig_creates_it()
    {
        var dir = Path.Combine(Path.GetTempPath(), "startup-profile-" + Guid.NewGuid().ToString("N"));
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ProfileDirectory"] = "\"" + dir + "\"" })
            .Build();

        var config = AppStartupSetup.GetConfig(configuration)!;
        Assert.Equal(dir, config.ToString());
        Assert.Equal(Path.Combine(dir, "db.config"), AppStartupSetup.GetDbConfigPath());
        Assert.False(config.ProfileDirectoryExists());

        AppStartupSetup.SetConfig(config);
        Assert.True(Directory.Exists(dir));
        Directory.Delete(dir);
    }

    [Fact]
    public void SetConfig_fails_with_AppStartupException_when_the_profile_directory_cannot_be_created()
    {
        var file = Path.GetTempFileName();
        try
        {
            var config = new AppStartupConfig(Path.Combine(file, "profile"));
            Assert.Throws<AppStartupException>(() => AppStartupSetup.SetConfig(config));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
