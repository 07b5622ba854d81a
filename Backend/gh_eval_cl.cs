using System;

/// <summary>
/// The access token of a signed-in user: the token, its refresh token, its lifetime in seconds and when it expires (UTC).
/// </summary>
internal class gh_eval_cl
{
    public gh_eval_cl(string accessToken, string refreshToken, int duration, DateTime expireAt)
    {
        AccessToken = accessToken;
        RefreshToken = refreshToken;
        Duration = duration;
        ExpireAt = expireAt;
    }

    public string AccessToken { get; }

    public string RefreshToken { get; }

    public int Duration { get; }

    public DateTime ExpireAt { get; }
}
