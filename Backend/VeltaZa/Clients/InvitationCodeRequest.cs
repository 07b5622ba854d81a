namespace VeltaZa.Clients;

/// <summary>
/// An invitation code to redeem on the user portal.
/// </summary>
class InvitationCodeRequest
{
	public string Code { get; set; }
}
