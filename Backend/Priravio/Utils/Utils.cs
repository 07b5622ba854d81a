namespace Priravio.Utils;

internal static class Utils
{
    /// <summary>
    ///     Whether the exception comes from a socket the program may not open (the port is taken or not allowed).
    /// </summary>
    public static bool IsSocketError(Exception exception) => SocketErrorHelper.IsAccessDenied(exception);
}
