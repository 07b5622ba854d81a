using System.Net;
using System.Text.Json;
using DrasaTec.Backend.Application.Host;
using Microsoft.Extensions.DependencyInjection;
using Priravio.AspNetCore.Mvc.Conventions;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// The root's explicit app-service list (010 AppServiceConventionRegistration), registered by StartupModule: its services
/// are described in the convention's registry and their actions answer over HTTP; the search keeps api/app/search; the
/// source contract (AppServiceContractRegistration) answers through FileSystemSourceAppService.
/// </summary>
public class AppServiceConventionRegistrationTests
{
    [Fact]
    public async Task Running_program_describes_the_root_list_and_answers_the_version_info()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            var facade = host.Services.GetRequiredService<ServiceConventionFacade>();
            Assert.Equal("ApplicationAppService", facade.FindDescription(typeof(VeltaZa.ApplicationAppService))?.ServiceName);
            Assert.Equal("FileSystemSourceAppService", facade.FindDescription(typeof(VeltaZa.FileSystem.FileSystemSourceAppService))?.ServiceName);
            Assert.NotNull(facade.FindDescription(typeof(SearchAppService)));

            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            var response = await client.GetAsync("api/app/application/application-version-info");
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.StatusCode == HttpStatusCode.OK, body);
            using var info = JsonDocument.Parse(body);
            Assert.Contains("fileVersion", body, StringComparison.OrdinalIgnoreCase);

            // described as ExternalSearchAppService, the search keeps its route
            var list = await client.GetAsync("api/app/search/searchable-directory-list");
            Assert.NotEqual(HttpStatusCode.NotFound, list.StatusCode);
            var moved = await client.GetAsync("api/app/external-search/searchable-directory-list");
            Assert.Equal(HttpStatusCode.NotFound, moved.StatusCode);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Running_program_adds_a_source_through_the_file_system_source_app_service()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fss-test-" + Guid.NewGuid().ToString("N"))).FullName;
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            await host.Services.GetRequiredService<HostInitializationTracker>().BootTask.WaitAsync(TimeSpan.FromSeconds(30));

            var (status, body) = await Post(client, "api/app/file-system-source/source", new { path = folder });
            for (var i = 0; i < 60 && status != HttpStatusCode.OK; i++)
            {
                // the database may still be starting
                await Task.Delay(500);
                (status, body) = await Post(client, "api/app/file-system-source/source", new { path = folder });
            }
            Assert.True(status == HttpStatusCode.OK, body);

            (_, body) = await Post(client, "api/search-sources/get", new { });
            Assert.Contains(JsonSerializer.Serialize(folder).Trim('"'), body);

            // the source contract's actions answer through the app service (by the FileSystemSource controller): removed again
            var id = JsonDocument.Parse(body).RootElement[0].GetProperty("id").GetString();
            (status, body) = await Post(client, "api/app/file-system-source/remove-source", new { id });
            Assert.True(status == HttpStatusCode.OK, body);
            Assert.Contains("\"actionStatusCode\":0", body);
            for (var i = 0; i < 60 && body != "[]"; i++)
            {
                await Task.Delay(500);
                (_, body) = await Post(client, "api/search-sources/get", new { });
            }
            Assert.Equal("[]", body);
        }
        finally
        {
            await host.StopAsync();
            Directory.Delete(folder);
        }
    }

    private static async Task<(HttpStatusCode, string)> Post(HttpClient client, string url, object input)
    {
        using var content = new StringContent(JsonSerializer.Serialize(input), System.Text.Encoding.UTF8, "application/json");
        using var response = await client.PostAsync(url, content);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }
}
