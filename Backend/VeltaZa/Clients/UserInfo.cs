namespace VeltaZa.Clients;

/// <summary>
/// The signed-in user of the user portal.
/// </summary>
class UserInfo
{
	public string UserId { get; set; }

	public string Username { get; set; }

	public string NormalizedUsername { get; set; }

	public string Email { get; set; }
}
