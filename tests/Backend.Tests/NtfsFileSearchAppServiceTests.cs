using System.Net;
using System.Text;
using DrasaTec.Backend.Application.Host;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

/// <summary>
/// 010 NtfsFileSearchAppService over HTTP: on this machine the volume provider holds no NTFS volume, so the USN search
/// finds no volume to search and answers null, and CanSearch says no (no NTFS service off Windows).
/// </summary>
public class NtfsFileSearchAppServiceTests
{
    [Fact]
    public async Task Running_program_answers_the_usn_search_with_no_volume()
    {
        var port = StartupTests.FreePort();
        var args = new[] { $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}" };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            var search = await client.PostAsync("api/app/ntfs-file-search/search",
                new StringContent("""{"query":{"keyword":"readme","matchMode":1}}""", Encoding.UTF8, "application/json"));
            var body = await search.Content.ReadAsStringAsync();
            Assert.True(search.StatusCode == HttpStatusCode.OK, body);
            Assert.Equal("null", body.Trim());

            var canSearch = await client.PostAsync("api/app/ntfs-file-search/can-search",
                new StringContent("""{"query":{"keyword":"readme","matchMode":1},"needFilterFilename":true}""", Encoding.UTF8, "application/json"));
            Assert.Equal("false", (await canSearch.Content.ReadAsStringAsync()).Trim());
        }
        finally
        {
            await host.StopAsync();
        }
    }
}
