// Stand-in for the user portal: the endpoints the back end's Refit clients call (041 Clients/I*Api.cs), over accounts kept
// in memory. Sign-up, sign-in (password and refresh-token grants), the current user, clients and the subscription status
// work; no invitation code or licence key exists here, so those are refused, and every installation stays on the
// unpaid "Free" trial of 30 days from the first time the portal sees it (ended after that).
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

namespace UserPortal;

public static class UserPortalServer
{
    public const int TrialDays = 30;

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
        });
        var app = builder.Build();
        var state = new PortalState();
        Map(app, state);
        return app;
    }

    private static void Map(WebApplication app, PortalState state)
    {
        app.MapPost("/connect/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var grant = form["grant_type"].ToString();
            Account? account = null;
            if (grant == "password")
            {
                if (state.Accounts.TryGetValue(form["username"].ToString(), out var a) && a.Password == form["password"].ToString())
                    account = a;
            }
            else if (grant == "refresh_token")
            {
                if (state.RefreshTokens.TryGetValue(form["refresh_token"].ToString(), out var name))
                    state.Accounts.TryGetValue(name, out account);
            }
            if (account == null)
                return Error(400, "invalid_grant", "The user name or password is incorrect.");

            var access = NewToken();
            var refresh = NewToken();
            state.AccessTokens[access] = account.Username;
            state.RefreshTokens[refresh] = account.Username;
            return Results.Json(new Dictionary<string, object>
            {
                ["token_type"] = "Bearer",
                ["access_token"] = access,
                ["expires_in"] = 3600,
                ["refresh_token"] = refresh
            });
        });

        app.MapPost("/api/Account/SignUp", (SignUp body) =>
        {
            if (string.IsNullOrWhiteSpace(body.Username) || string.IsNullOrEmpty(body.Password))
                return Error(400, "InvalidInput", "User name and password are required.");
            var account = new Account(Guid.NewGuid().ToString("N"), body.Username, body.Email, body.Password);
            if (!state.Accounts.TryAdd(body.Username, account))
                return Error(400, "DuplicateUserName", $"User name '{body.Username}' is already taken.");
            return Results.Json(UserInfo(account));
        });

        app.MapGet("/api/ClientApp/GetCurrentUser", (HttpRequest request) =>
            Authorize(state, request) is { } account ? Results.Json(UserInfo(account)) : Unauthorized());

        app.MapGet("/api/ClientApp/GetMyInfo", (HttpRequest request) =>
        {
            if (Authorize(state, request) is not { } account)
                return Unauthorized();
            return Results.Json(new { account.UserId, account.Username, account.Email, SubscriptionType = "Free", SubscriptionEndDateUtc = (DateTime?)null });
        });

        app.MapPost("/api/ClientApp/SaveClient", (Client body) =>
        {
            if (string.IsNullOrEmpty(body.ClientId))
                return Error(400, "InvalidInput", "ClientId is required.");
            state.FirstSeen(body);
            return Results.Json(state.Clients.Count);
        });

        // The client sends its app name and version here without signing in.
        app.MapPost("/api/ClientApp/App", (string? name, string? value) =>
        {
            if (string.IsNullOrEmpty(name))
                return Error(400, "InvalidInput", "name is required.");
            state.Apps[name] = value ?? "";
            return Results.Json(value ?? "");
        });

        app.MapPost("/api/Invitation/SetFromInvitationCode", (HttpRequest request) =>
            Authorize(state, request) is null ? Unauthorized() : Error(400, "InvalidInvitationCode", "The invitation code is not valid."));

        app.MapPost("/api/Subscription/Status", (HttpRequest request, Client body) =>
        {
            if (Authorize(state, request) is null)
                return Unauthorized();
            if (string.IsNullOrEmpty(body.ClientId))
                return Error(400, "InvalidInput", "ClientId is required.");
            var start = state.FirstSeen(body);
            var end = start.AddDays(TrialDays);
            return Results.Json(new
            {
                SubscriptionType = "Free",
                StartDateUtc = start,
                EndDateUtc = end,
                IsLicensed = false,
                IsEnded = DateTime.UtcNow > end
            });
        });

        app.MapPost("/api/Subscription/ApplyLicenseKey", (HttpRequest request) =>
            Authorize(state, request) is null ? Unauthorized() : Error(400, "InvalidLicenseKey", "The licence key is not valid."));
    }

    private static object UserInfo(Account account) => new
    {
        account.UserId,
        account.Username,
        NormalizedUsername = account.Username.ToUpperInvariant(),
        account.Email
    };

    private static Account? Authorize(PortalState state, HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7) : header;
        if (token.Length > 0 && state.AccessTokens.TryGetValue(token, out var name) && state.Accounts.TryGetValue(name, out var account))
            return account;
        return null;
    }

    private static IResult Unauthorized() => Error(401, "Unauthorized", "Not signed in.");

    private static IResult Error(int status, string code, string message) =>
        Results.Json(new { Error = new { Code = code, Message = message } }, statusCode: status);

    private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24));

    private sealed record Account(string UserId, string Username, string? Email, string Password);

    public sealed class SignUp
    {
        public string? Username { get; set; }
        public string? Email { get; set; }
        public string? Password { get; set; }
    }

    public sealed class Client
    {
        public string? ClientId { get; set; }
        public DateTime InstallDateUtc { get; set; }
    }

    private sealed class PortalState
    {
        public readonly ConcurrentDictionary<string, Account> Accounts = new();
        public readonly ConcurrentDictionary<string, string> AccessTokens = new();
        public readonly ConcurrentDictionary<string, string> RefreshTokens = new();
        public readonly ConcurrentDictionary<string, DateTime> Clients = new();
        public readonly ConcurrentDictionary<string, string> Apps = new();

        // The installation's trial starts at its install date when it sends one, else when the portal first sees it.
        public DateTime FirstSeen(Client client) =>
            Clients.GetOrAdd(client.ClientId!, _ => client.InstallDateUtc > DateTime.MinValue ? client.InstallDateUtc : DateTime.UtcNow);
    }
}
