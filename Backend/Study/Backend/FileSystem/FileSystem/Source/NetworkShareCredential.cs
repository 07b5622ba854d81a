/*
 * Source model that carries a username and password for reaching a network share.
 */
using Study.Backend.FileSystem.Contracts.Source;

namespace Study.Backend.FileSystem.FileSystem.Source;

[SourceModel]
internal class NetworkShareCredential
{
    public string Username { get; set; }
    public string Password { get; set; }
}
