using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Hosting;
using Priravio.Startup;
using VeltaZa.Backend.Application.Startup;
using Xunit;

namespace Backend.Tests;

[Collection(nameof(ProcessStateCollection))]
public class StartupTests
{
    private static readonly List<string> Profiles = StopDatabasesOnExit();

    // The programs the tests start are fresh installations: their user data (where the subscription kept on this machine
    // lives, 041 SubscriptionStore) is a folder of this test run, not the machine's.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseFreshUserData()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("backend-tests-data-").FullName);
    }

    internal static string NewProfileDirectory()
    {
        var dir = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        lock (Profiles) Profiles.Add(dir);
        return dir;
    }

    // The database servers the profiles' boots started outlive the test host: stop them (fast shutdown) when the tests end.
    private static List<string> StopDatabasesOnExit()
    {
        var profiles = new List<string>();
        AppDomain.CurrentDomain.ProcessExit += (_, _) =>
        {
            lock (profiles)
                foreach (var pidFile in profiles.Select(p => Path.Combine(p, "drasatec.database", "data", "postmaster.pid")).Where(File.Exists))
                    using (System.Diagnostics.Process.Start("kill", ["-INT", File.ReadLines(pidFile).First()])) { }
        };
        return profiles;
    }

    private static int lastPort = 20000 + Environment.ProcessId % 1000 * 8;

    // A port for a program's URL whose next port (the profile's database) is free too. Taken below the ephemeral range
    // and never handed out twice, so that no other program of the run or client connection holds the database's port.
    internal static int FreePort()
    {
        while (true)
        {
            var port = Interlocked.Add(ref lastPort, 2);
            if (IsFree(port) && IsFree(port + 1))
            {
                return port;
            }
        }
    }

    private static bool IsFree(int port)
    {
        try
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listener.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    [Fact]
    public async Task Host_writes_the_profile_and_listens_on_the_url()
    {
        var profile = NewProfileDirectory();
        var port = FreePort();
        var args = new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{port}" };

        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            Assert.True(File.Exists(Path.Combine(profile, "setting.json")));
            var nlogConfig = File.ReadAllText(Path.Combine(profile, "NLog.config"));
            Assert.DoesNotContain("@(ProfileDirectory)", nlogConfig);
            Assert.Contains(profile, nlogConfig);

            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}") };
            // "/" is the home controller: it patches the web app's index page and redirects to it.
            var response = await client.GetAsync("/");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.EndsWith("/web-app/index.html", response.RequestMessage!.RequestUri!.AbsolutePath);
            Assert.Contains("global.productDef.backendApp", await response.Content.ReadAsStringAsync());
        }
        finally
        {
            await host.StopAsync();
        }

        var setting = File.ReadAllText(Path.Combine(profile, "setting.json"));
        Assert.Contains($"http://127.0.0.1:{port}", setting);

        // A second start reuses the profile: the setting written on the first start stays as it is.
        using var again = ProgramRunner.CreateHostBuilder(new[] { $"--ProfileDirectory={profile}", $"--url=http://127.0.0.1:{FreePort()}" }).Build();
        Assert.Equal(setting, File.ReadAllText(Path.Combine(profile, "setting.json")));
    }

    [Fact]
    public async Task An_invalid_cpu_limit_ends_the_start_with_the_code_s_error()
    {
        var profile = NewProfileDirectory();
        var error = await Assert.ThrowsAsync<StartupException>(() => ProgramRunner.Main(new[] { $"--ProfileDirectory={profile}", "--cpu-limit=abc" }));
        Assert.Contains("Invalid cpu-limit argument: abc", error.Message);
    }
}
