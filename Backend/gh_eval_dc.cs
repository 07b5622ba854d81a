/// <summary>
/// The user a stored sign-in belongs to.
/// </summary>
internal class gh_eval_dc
{
    public string Email { get; set; }

    public string Username { get; set; }
}
