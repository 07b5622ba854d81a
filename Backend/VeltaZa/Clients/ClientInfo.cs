using System;

namespace VeltaZa.Clients;

/// <summary>
/// This installation of the program, as the user portal knows it.
/// </summary>
class ClientInfo
{
	public string ClientId { get; set; }

	public DateTime InstallDateUtc { get; set; }

	public string? Version { get; set; }

	public string? OSPlatformName { get; set; }

	public string? UserId { get; set; }

	public string? Ip { get; set; }
}
