using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using AutoMapper;
using Priravio.ObjectMapper;
using Microsoft.AspNetCore.Builder;
using Priravio.ErrorHandling;
using Refit;
using VeltaZa.Backend.Application.Startup;
using Xunit;
using Subscription = API.Query.DataModels.Subscription;

namespace Backend.Tests;

[Collection(nameof(ProcessStateCollection))]
public class CommonTests
{
    private static async Task<WebApplication> StartPortalAsync(int port)
    {
        var portal = UserPortal.UserPortalServer.Create(new[] { $"--urls=http://127.0.0.1:{port}" });
        await portal.StartAsync();
        return portal;
    }

    private static async Task<JsonElement> ReadAsync(HttpResponseMessage response)
    {
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {text}");
        return JsonDocument.Parse(text).RootElement;
    }

    private static JsonElement Get(JsonElement element, string name) =>
        element.EnumerateObject().First(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value;

    [Fact]
    public async Task Account_and_client_app_services_answer_from_the_program_against_the_portal_stand_in()
    {
        var portalPort = StartupTests.FreePort();
        await using var portal = await StartPortalAsync(portalPort);
        var port = StartupTests.FreePort();
        var args = new[]
        {
            $"--ProfileDirectory={StartupTests.NewProfileDirectory()}", $"--url=http://127.0.0.1:{port}",
            $"--UserPortal:BaseAddress=http://127.0.0.1:{portalPort}/"
        };
        using var host = ProgramRunner.CreateHostBuilder(args).Build();
        await host.StartAsync();
        try
        {
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/api/app/") };

            // Not signed in: the portal calls that need the user are refused by the program itself.
            var notSignedIn = await client.GetAsync("client/my-info");
            Assert.False(notSignedIn.IsSuccessStatusCode);
            Assert.Contains("User not logged in", await notSignedIn.Content.ReadAsStringAsync());

            var user = await ReadAsync(await client.PostAsJsonAsync("account/sign-up",
                new { Username = "alice", Email = "alice@example.org", Password = "secret" }));
            Assert.Equal("alice", Get(user, "Username").GetString());

            var wrong = await client.PostAsJsonAsync("account/sign-in", new { Username = "alice", Password = "wrong", client_id = "test" });
            Assert.False(wrong.IsSuccessStatusCode);

            // The answer carries the token and the user.
            var signedIn = await ReadAsync(await client.PostAsJsonAsync("account/sign-in", new { Username = "alice", Password = "secret", client_id = "test" }));
            Assert.False(string.IsNullOrEmpty(Get(Get(signedIn, "a"), "AccessToken").GetString()));
            Assert.Equal("alice", Get(Get(signedIn, "b"), "Username").GetString());
            var current = await ReadAsync(await client.GetAsync("account/current-user?value=true"));
            Assert.Equal("alice@example.org", Get(current, "Email").GetString());

            // The installation's subscription: the unpaid 30-day trial; no licence key is accepted.
            var info = await ReadAsync(await client.GetAsync("client/client-app-info"));
            var clientId = Get(info, "ClientId").GetString();
            Assert.False(string.IsNullOrEmpty(clientId));
            var status = await ReadAsync(await client.PostAsJsonAsync("client/subscription-status", new { ClientId = clientId }));
            Assert.Equal("Free", Get(status, "SubscriptionType").GetString());
            Assert.False(Get(status, "IsLicensed").GetBoolean());
            Assert.False(Get(status, "IsEnded").GetBoolean());

            var ended = await ReadAsync(await client.PostAsJsonAsync("client/subscription-status",
                new { ClientId = "old-install", InstallDateUtc = DateTime.UtcNow.AddDays(-31) }));
            Assert.True(Get(ended, "IsEnded").GetBoolean());

            var key = await client.PostAsJsonAsync("client/apply-subscription-key", new { Key = "AAAA-BBBB", ClientId = clientId });
            Assert.False(key.IsSuccessStatusCode);
            Assert.Contains("licence key is not valid", await key.Content.ReadAsStringAsync());

            var invitation = await client.PostAsJsonAsync("client/set-from-invitation-code", new { Code = "FRIEND" });
            Assert.False(invitation.IsSuccessStatusCode);
            Assert.Contains("invitation code is not valid", await invitation.Content.ReadAsStringAsync());
            await ReadAsync(await client.PostAsync("client/save-client-app/" + clientId + "?clientVersion=1.0", null));

            await ReadAsync(await client.PostAsync("account/sign-out", null));
            Assert.False((await client.GetAsync("client/my-info")).IsSuccessStatusCode);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Executor_turns_a_portal_error_into_an_api_call_exception_with_its_message_and_status()
    {
        var executor = new ApiRequestExecutor(Microsoft.Extensions.Logging.Abstractions.NullLogger<ApiRequestExecutor>.Instance);
        var response = new HttpResponseMessage(HttpStatusCode.BadRequest)
        {
            Content = new StringContent("{\"Error\":{\"Code\":\"InvalidLicenseKey\",\"Message\":\"The licence key is not valid.\"}}")
        };
        var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/api/Subscription/ApplyLicenseKey");
        var apiException = await ApiException.Create(request, HttpMethod.Post, response, new RefitSettings());

        var ex = await Assert.ThrowsAsync<ApiCallException>(() => executor.ExecuteAsync<string>(() => throw apiException));
        Assert.Equal(ApiErrorCodes.HttpStatus(HttpStatusCode.BadRequest), ex.ErrorCode);
        Assert.Equal("The licence key is not valid.", ex.Message);
        Assert.Equal(400, ex.GetExtraInfo().Items[ErrorBuilderExtensions.StatusCodeItem]);
        Assert.NotNull(ex.GetExtraInfo().ExceptionId);

        var other = await Assert.ThrowsAsync<ApiCallException>(() => executor.ExecuteAsync<string>(() => throw new HttpRequestException("refused")));
        Assert.Equal(ApiErrorCodes.Unknown, other.ErrorCode);
        Assert.Equal("ok", await executor.ExecuteAsync(() => Task.FromResult("ok")));
    }

    [Fact]
    public async Task Subscription_store_starts_a_30_day_trial_keeps_it_on_disk_and_reports_its_expiry()
    {
        var dataHome = StartupTests.NewProfileDirectory();
        var previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        try
        {
            var mapper = new AutoMapperObjectMapper(new MapperConfiguration(cfg => cfg.AddProfile<SubscriptionDataProfile>()).CreateMapper());

            Assert.True(new SubscriptionStore(mapper).IsExpired());

            var store = new SubscriptionStore(mapper);
            await store.InitializeAsync(null);
            var trial = store.GetSubscription();
            Assert.Equal("Free", trial.SubscriptionType);
            Assert.Equal(30, (trial.EndDateUtc - trial.StartDateUtc).TotalDays, 3);
            Assert.False(store.IsExpired());
            Assert.StartsWith(dataHome, store.GetSubscriptionFilePath());

            store.SetSubscription(new Subscription(trial.Id, "cloud-1", "Free", trial.StartDateUtc.AddDays(-40), DateTime.UtcNow.AddMinutes(-1), "u1"));
            Assert.True(store.IsExpired());

            var reread = new SubscriptionStore(mapper);
            await reread.InitializeAsync(null);
            Assert.True(reread.IsExpired());
            Assert.Equal(trial.Id, reread.GetSubscription().Id);
            Assert.Equal("cloud-1", reread.GetSubscription().CloudSubscriptionId);
            Assert.Equal("u1", reread.GetSubscription().UserId);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
        }
    }

    [Fact]
    public void Beta_version_is_not_expired_before_its_expiry_date_however_often_it_is_used()
    {
        Assert.True(DateTime.Now <= new DateTime(BetaExpiry.ExpiryYear, BetaExpiry.ExpiryMonth, 1));
        var uses = 0;
        for (var i = 0; i < 50; i++)
            Assert.False(BetaExpiry.IsExpired(ref uses, 100));
        Assert.StartsWith(BetaExpiry.ExpiredMessage, BetaExpiry.GetExpiredMessage());
    }

    [Fact]
    public void Like_patterns_escape_wildcards_and_backslashes()
    {
        Assert.Equal(@"50\%\_off", SqlLikeEscaper.EscapeWildcards("50%_off", '\\'));
        Assert.Equal("50%_off", SqlLikeEscaper.EscapeWildcards("50%_off", null));
        Assert.Equal(@"a\\%b%", SqlPatternHelper.WrapStartsWith("a%b"));
        Assert.Equal("%ab%", SqlPatternHelper.WrapContains("ab"));
        Assert.Equal("\"x\"", SqlPatternHelper.EnsureQuoted("x"));
        Assert.Equal("\"x\"", SqlPatternHelper.EnsureQuoted("\"x\""));
    }

    [Fact]
    public void Database_errors_are_classified_through_the_exception_chain()
    {
        var conflict = new InvalidOperationException("save", new NHibernate.AdoNet.TooManyRowsAffectedException("rows", 1, 2));
        Assert.True(DbErrorClassifier.IsConcurrencyConflict(conflict));
        Assert.True(DbErrorClassifier.IsConcurrencyConflict(new AggregateException(conflict)));
        Assert.False(DbErrorClassifier.IsConcurrencyConflict(new InvalidOperationException("x")));

        Assert.True(DbErrorClassifier.IsTimeout(new Exception("outer", new Exception("inner", new TimeoutException()))));
        Assert.False(DbErrorClassifier.IsTimeout(new Exception("x")));

        Assert.True(DbErrorClassifier.IsDatabaseException(new NHibernate.HibernateException("x")));
        Assert.False(DbErrorClassifier.IsDatabaseException(new InvalidOperationException("x")));
    }

    [Fact]
    public void Throttle_lets_a_batch_through_per_window_then_asks_to_wait()
    {
        using var throttle = new VeltaZa.Backend.Common.ThreadSafeThrottleHelper(new VeltaZa.Backend.Common.ThrottleOptions(3, TimeSpan.FromHours(1)));
        Assert.False(throttle.TryWait());
        Assert.False(throttle.TryWait());
        var full = throttle.CalculateAvailable();
        Assert.Equal(VeltaZa.Backend.Common.AvailableWaitStrategy.WaitWindowFinish, full.ThrottleBy);
        Assert.Equal(3, full.Size);

        throttle.Reset();
        Assert.Equal(0, throttle.ConsumedCount);
        Assert.True(throttle.TryWait(5));

        Assert.Throws<ArgumentOutOfRangeException>(() => new VeltaZa.Backend.Common.ThrottleOptions(0, TimeSpan.Zero));
        throttle.Dispose();
        Assert.Throws<ObjectDisposedException>(() => throttle.TryWait());
    }

    [Fact]
    public async Task Throttle_asks_for_a_reset_once_its_window_has_passed()
    {
        using var throttle = new VeltaZa.Backend.Common.ThreadSafeThrottleHelper(new VeltaZa.Backend.Common.ThrottleOptions(100, TimeSpan.FromMilliseconds(20)));
        Assert.False(throttle.TryWait());
        await Task.Delay(60);
        Assert.Equal(VeltaZa.Backend.Common.AvailableWaitStrategy.WaitReset, throttle.CalculateAvailable().ThrottleBy);
        throttle.Reset();
        Assert.False(throttle.TryWait());
    }

    [Fact]
    public async Task Kite_service_keeps_the_server_clock_of_the_current_subscription()
    {
        var kite = new API.Query.DataModels.KiteService();
        var end = new DateTime(2027, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var subscription = new Subscription("s1", null, "Free", end.AddDays(-30), end, null);
        await kite.InitAsync(subscription);
        Assert.Same(subscription, kite.SubscriptionOfCurrent);
        Assert.Equal(end, await kite.GetServerDateTimeUtcNowAsync());

        await kite.SetServerDateTimeUtcNowAsync(end.AddDays(1));
        Assert.Equal(end.AddDays(1), await kite.GetServerDateTimeUtcNowAsync());
        await Assert.ThrowsAsync<ArgumentNullException>(() => kite.SetServerDateTimeUtcNowAsync(default));
        await Assert.ThrowsAsync<ArgumentNullException>(() => kite.InitAsync(new Subscription()));
    }

    [Fact]
    public void Text_readers_split_lines_on_cr_lf_and_crlf_and_count_the_newline_characters()
    {
        var reader = new StringReader("ab\r\ncd\nef");
        Assert.Equal("ab", reader.ReadLine(out var n1));
        Assert.Equal(2, n1);
        Assert.Equal("cd", reader.ReadLine(out var n2));
        Assert.Equal(1, n2);
        Assert.Equal("ef", reader.ReadLine(out var n3));
        Assert.Equal(0, n3);
        Assert.Null(reader.ReadLine(out _));

        using var lines = new LineStringReader("a\r\nb\rc\n", TextReader.Null);
        Assert.Equal(new[] { "a", "b", "c" }, new[] { lines.ReadLine(), lines.ReadLine(), lines.ReadLine() });
        Assert.Null(lines.ReadLine());
        lines.Reset();
        Assert.Equal("a", lines.ReadLine());
    }
}
