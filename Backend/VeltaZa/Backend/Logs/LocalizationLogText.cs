namespace VeltaZa.Backend.Logs;

/// <summary>The names of background tasks as their logs show them (a short name and what it works on).</summary>
internal static class LocalizationLogText
{
    public static LogTextInfo LogText(string text, string detail)
    {
        return new LogTextInfo(text, text + " " + detail);
    }
}
