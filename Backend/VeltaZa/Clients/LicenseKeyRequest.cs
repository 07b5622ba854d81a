namespace VeltaZa.Clients;

/// <summary>
/// A licence key to apply to this installation.
/// </summary>
class LicenseKeyRequest
{
	public string Key { get; set; }

	public string? ClientId { get; set; }
}
