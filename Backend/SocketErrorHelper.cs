/*
 * Recognizes socket access-denied failures in an exception by error code 10013.
 */
#pragma warning disable 1591
using Priravio.Internal;

internal class SocketErrorHelper {
    public const int AccessDeniedErrorCode = 10013;
    public const string AccessDeniedErrorName = "SocketErrorAccessDenied";

    public static bool IsAccessDenied(global::System.Exception exception) {
        // The predicate rejects other exception types and socket codes; ExceptionUtil.Has decides
        // which exceptions get tested.
        return ExceptionUtil.Has(exception, (global::System.Exception ex) => ex is global::System.Net.Sockets.SocketException socketException && socketException.ErrorCode == AccessDeniedErrorCode);
    }
}
#pragma warning restore 1591
