using System;
using System.Text.Json.Serialization;
using VeltaZa.Managers;


namespace VeltaZa;

internal class PasswordTokenRequest : BaseOAuthClient
{
    private string _username;

    private string _password;

    private string _scope;

    [NonSerialized]
    private string _reserved;

    public PasswordTokenRequest()
    {
        grant_type = "password";
        scope = "offline_access";
    }

    [JsonPropertyName("username")]
    public string Username
    {
        get
        {
            return _username;
        }
        set
        {
            _username = value;
        }
    }

    [JsonPropertyName("password")]
    public string Password
    {
        get
        {
            return _password;
        }
        set
        {
            _password = value;
        }
    }

    [JsonPropertyName("scope")]
    public string scope
    {
        get
        {
            return _scope;
        }
        set
        {
            _scope = value;
        }
    }
}
