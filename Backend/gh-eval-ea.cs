/*
 * Wraps several injected API clients behind an in-memory session that holds a token and a user
 * record. Logging in, or supplying a session directly, stores that session. Later calls read its
 * access token to build an Authorization header. Every remote call goes through one shared
 * executor, created with a null logger, along with its request object and an ensureAuth flag.
 * Calls that ask for auth headers throw until a session exists, so login or eval_a(gh_eval_d9)
 * must come first.
 */
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Priravio.Globalization;

internal class gh_eval_ea
{
    private const string ClientId = "YOUR_CLIENT_ID";

    private const string OfficialHost = "userportal-v2.desk-search.example";

    private readonly ILocalize<gh_eval_ea> _localizer;
    private gh_eval_c1 _userApi;
    private gh_eval_c3 _tokenApi;
    private gh_eval_c2 _authApi;
    private gh_eval_c4 _workApi;
    private gh_eval_d9 _session;
    private readonly gh_eval_c5 _executor;

    internal bool usesOtherHost;

    public gh_eval_ea(
        ILocalize<gh_eval_ea> aia,
        gh_eval_c1 userApi,
        gh_eval_c3 tokenApi,
        gh_eval_c2 authApi,
        gh_eval_c4 workApi)
    {
        _localizer = aia;
        _userApi = userApi;
        _tokenApi = tokenApi;
        _authApi = authApi;
        _workApi = workApi;
        _executor = new gh_eval_c5(NullLogger<gh_eval_c5>.Instance);

        // Reflection reads a "Client" property from workApi; if it is missing, not an HttpClient,
        // or has no BaseAddress, usesOtherHost keeps its default of false.
        if (workApi.GetType().GetProperty("Client")?.GetValue(workApi) is System.Net.Http.HttpClient httpService &&
            httpService.BaseAddress is { } uri)
        {
            var host = uri.Host;
            usesOtherHost = IsOtherHost(host);
        }
    }

    private static bool IsOtherHost(string host)
    {
        // The comparison is ordinal, so any host text that differs from OfficialHost in any
        // character counts as another host.
        return !string.Equals(host, OfficialHost, StringComparison.Ordinal);
    }

    public async Task<gh_eval_dl> eval_a(gh_eval_dn request)
    {
        var result = await Execute(request, () => _userApi.SignUpAsync(request, default));

        return result;
    }


    public async Task<gh_eval_d9> eval_a(gh_eval_d8 request)
    {
        // Fills in the fixed client id only when the caller left it null or empty.
        if (string.IsNullOrEmpty(request.clientId))
            request.clientId = ClientId;

        var token = await Execute(request, () => _userApi.LoginAsync(request));
        // If the user fetch inside BuildSession throws, the exception propagates before this
        // assignment, so the previous session stays in place.
        _session = await BuildSession(token);
        return _session;
    }

    private async Task<gh_eval_d9> BuildSession(gh_eval_d7 dto)
    {
        // Builds the header from the fresh login token, because _session has not been replaced yet
        // at this point.
        var models = await Execute(dto, () => _userApi.GetCurrentUserAsync("Bearer " + dto.access_token, default));
        var result = new gh_eval_d9(CreateToken(dto), models);

        return result;
    }

    public async Task<gh_eval_dl> eval_b(bool refresh = false)
    {
        if (_session == null)
            return null;

        // The freshly fetched user is returned to the caller without being written back into
        // _session.
        if (refresh)
            return await Execute<gh_eval_dl>(FetchCurrentUser);

        return _session.b;
    }

    public Task<gh_eval_d9> eval_e()
    {
        // Clears the session and returns what it held, or null if nobody was logged in.
        var previous = _session;
        _session = null;
        return Task.FromResult(previous);
    }

    public async Task<gh_eval_d9> eval_d()
    {
        var token = _session?.a;
        if (token == null)
            return null;

        // A refresh happens only once the token is within 30 minutes of ExpireAt or already past
        // it. For example, with expiry at 12:00, a call at 11:20 returns null and a call at 11:35
        // refreshes.
        var minutes = 30;
        if (DateTime.UtcNow < token.ExpireAt.AddMinutes(-minutes))
            return null;

        // Works from a snapshot, so the refresh token and the user kept on the next line come from
        // the same session even if _session changes during the await.
        var session = _session;
        var refresh = await _executor.ExecuteAsync(() => eval_a(CreateRefreshRequest(session.a.RefreshToken)), true);
        // Only the token is replaced; the cached user record is carried over unchanged.
        _session = new gh_eval_d9(CreateToken(refresh), session.b);

        return _session;
    }

    private gh_eval_cl CreateToken(gh_eval_d7 result)
    {
        var string_value = result.access_token;
        var string_value_two = result.refresh_token;
        var result_value = result.expires_in;
        var result2 = DateTime.UtcNow;
        // Expiry is measured from when this method runs, not from when the server issued the
        // token. For example, expires_in = 3600 gives an ExpireAt one hour after now.
        var at = new gh_eval_cl(string_value, string_value_two, result_value, result2.AddSeconds(result.expires_in));

        return at;
    }

    public async Task<gh_eval_d7> eval_c()
    {
        var refreshToken = _session?.a?.RefreshToken;
        if (refreshToken == null)
            return null;

        // Returns the raw refresh response without storing it in _session, unlike eval_d.
        var dto = await eval_a(CreateRefreshRequest(refreshToken));
        return dto;
    }

    private static gh_eval_d6 CreateRefreshRequest(string refreshToken)
    {
        var dto = new gh_eval_d6();
        dto.refresh_token = refreshToken;
        dto.grant_type = "refresh_token";
        dto.clientId = ClientId;
        return dto;
    }

    public async Task<gh_eval_d7> eval_a(gh_eval_d6 dto)
    {
        // Rejects a missing refresh token before any network call is made.
        if (dto.refresh_token == null)
            throw new InvalidOperationException("refresh_token is null");

        var models = await Execute(dto, () => _userApi.RefreshTokenAsync(dto));
        var result = models;
        return result;
    }

    public Task<gh_eval_df> eval_b()
    {
        var form = CreateHeaders(includeAuth: true);

        return Execute(() => _authApi.GetMyInfoAsync(form, default));
    }

    public Task<int> eval_b(gh_eval_c8 dto)
    {
        // Sent with empty headers, so it works without a session.
        var form = CreateHeaders(includeAuth: false);

        return Execute(dto, () => _authApi.SaveClientAsync(form, dto, default));
    }

    public Task<string> eval_a(gh_eval_dh model)
    {
        var form = CreateHeaders(includeAuth: true);

        return Execute(model, () => _tokenApi.SetFromInvitationCodeAsync(form, model, default));
    }

    public async Task eval_a(string refreshToken, string clientId)
    {
        // Sent with empty headers, so it works without a session.
        var form = CreateHeaders(includeAuth: false);

        await Execute(new gh_eval_b<string, string>(refreshToken, clientId),
            () => _authApi.AppAsync(form, refreshToken, clientId, default));
    }


    public Task<gh_eval_dq> eval_a(gh_eval_c7 primaryFactor)
    {
        var form = CreateHeaders(includeAuth: true);

        var result = Execute(primaryFactor,
            () => _workApi.ApplyLicenseAsync(form, primaryFactor, default));

        return result;
    }

    public Task<gh_eval_dq> eval_a(gh_eval_c8 extra)
    {
        var form = CreateHeaders(includeAuth: true);

        return Execute(extra,
            () => _workApi.StatusAsync(form, extra, default));
    }

    private Dictionary<string, string> CreateHeaders(bool includeAuth = false)
    {
        // A false flag yields an empty dictionary. A true flag with no session throws a localized
        // InvalidOperationException after passing it through gh_eval_yx.MarkWarning.
        switch (includeAuth)
        {
            case false:
                return new Dictionary<string, string>();

            case true:
                if (_session is not null)
                {
                    break;
                }

                throw gh_eval_yx.MarkWarning(new InvalidOperationException(_localizer.Localize("User not logged in")));
        }

        return CreateAuthHeaders(_session);
    }

    private Dictionary<string, string> CreateAuthHeaders(gh_eval_d9 result)
    {
        var dictionary = new Dictionary<string, string>();
        dictionary["Authorization"] = "Bearer " + result.a.AccessToken;
        return dictionary;
    }

    private Task<TResult> Execute<TResult>(Func<Task<TResult>> func, bool ensureAuth = true)
    {
        // Passes null as the state object when the call has no request payload.
        var result = Execute<object, TResult>(null, func, ensureAuth: ensureAuth);
        return result;
    }

    private Task<TResult> Execute<TState, TResult>(TState obj, Func<Task<TResult>> func, bool ensureAuth = true) =>
        _executor.ExecuteAsync(obj, func, ensureAuth);

    public void eval_a(gh_eval_dc ticket, gh_eval_cl token)
    {
        // A null ticket throws for "ticket". A null token falls through to the throw for "user".
        // Otherwise a session is built from the token plus a user taken from the ticket.
        switch (ticket)
        {
            case null:
                throw new ArgumentNullException("ticket");

            case var _:
                if (token is null)
                {
                    break;
                }

                eval_a(new gh_eval_d9(token, new gh_eval_dl
                {
                    Email = ticket.Email,
                    Username = ticket.Username,
                    NormalizedUsername = ticket.Username
                }));
                return;
        }

        throw new ArgumentNullException("user");
    }

    /// <summary>
    /// Replaces any existing session; null is rejected.
    /// </summary>
    public void eval_a(gh_eval_d9 result) => _session = result ?? throw new ArgumentNullException("result");

    /// <summary>
    /// Dereferences _session, so callers must first make sure a session exists, as eval_b does.
    /// </summary>
    private Task<gh_eval_dl> FetchCurrentUser() => _userApi.GetCurrentUserAsync("Bearer " + _session.a.AccessToken, default);
}
