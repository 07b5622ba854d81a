/// <summary>
/// How the expiry of a test (beta) version is triggered (BetaExpiry.TriggerMode).
/// </summary>
internal enum BetaTriggerMode
{
    Default
}
