namespace VeltaZa.Clients;

/// <summary>
/// A new account on the user portal.
/// </summary>
class SignUpRequest
{
	public string Username { get; set; }

	public string? Email { get; set; }

	public string Password { get; set; }
}
