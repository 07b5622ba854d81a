namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     云资料获取凭证: user name and password for a source on a network share.
/// </summary>
internal class Credential
{
    public string Username { get; set; }

    public string Password { get; set; }
}
