/// <summary>
/// The user a stored sign-in belongs to.
/// </summary>
internal class SignedInUser
{
    public string Email { get; set; }

    public string Username { get; set; }
}
