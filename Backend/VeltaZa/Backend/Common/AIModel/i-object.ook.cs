/*
 * Holds a token pair with its lifetime as a mutable record: an access token, a refresh token, a
 * duration and an expiry time, each kept in a backing field behind a plain get/set property.
 */
using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.Common.AIModel;

internal class TokenInfo
{
    // access token
    private string _accessToken;

    // refresh token
    private string _refreshToken;

    private int _duration;

    private DateTime _expireAt;

    /// <summary>
    /// Leaves every field at its default: null tokens, zero duration and DateTime.MinValue as
    /// expiry.
    /// </summary>
    public TokenInfo()
    {
    }

    public TokenInfo(string accessToken, string refreshToken, int duration, DateTime expireAt)
    {
        AccessToken = accessToken;
        RefreshToken = refreshToken;
        // Only this constructor passes the expiry through DateTimeCheck.Require; assigning
        // ExpireAt directly stores the value as given.
        ExpireAt = DateTimeCheck.Require(expireAt, nameof(expireAt));
        Duration = duration;
    }

    public string AccessToken
    {
        get => _accessToken;
        set => _accessToken = value;
    }

    public string RefreshToken
    {
        get => _refreshToken;
        set => _refreshToken = value;
    }

    public int Duration
    {
        get => _duration;
        set => _duration = value;
    }

    public DateTime ExpireAt
    {
        get => _expireAt;
        set => _expireAt = value;
    }
}
