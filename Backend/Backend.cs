/// <summary>
/// Checks local TCP ports in two ways. EnsurePortAvailable binds a stream socket to the endpoint
/// and disposes it at once, so an address that is already taken shows up as an exception.
/// CanConnectAsync attempts a TCP connection and turns the outcome into a bool instead of throwing.
/// The int/host overloads parse the host into an IPEndPoint and delegate to these.
/// </summary>
internal class PortChecker {
    public const string DefaultHost = "127.0.0.1";
    public const int ConnectionRefusedErrorCode = 10061;

    public static void EnsurePortAvailable(int port, string host = "127.0.0.1") {
        EnsurePortAvailable(new global::System.Net.IPEndPoint(global::System.Net.IPAddress.Parse(host), port));
    }
    
    public static void EnsurePortAvailable(global::System.Net.IPEndPoint endPoint) {
        using (global::System.Net.Sockets.Socket socket = new global::System.Net.Sockets.Socket(endPoint.AddressFamily, global::System.Net.Sockets.SocketType.Stream, global::System.Net.Sockets.ProtocolType.Tcp)) {
            // Bind throws SocketException when the address is in use; the socket never listens, so
            // disposing it frees the port again.
            socket.Bind(endPoint);
        }
    }
    
    public static global::System.Threading.Tasks.Task<bool> CanConnectAsync(int port, string host = "127.0.0.1") {
        return CanConnectAsync(new global::System.Net.IPEndPoint(global::System.Net.IPAddress.Parse(host), port));
    }
    
    public static async global::System.Threading.Tasks.Task<bool> CanConnectAsync(global::System.Net.IPEndPoint endPoint) {
        try {
            global::System.Net.Sockets.TcpClient tcpClient = new global::System.Net.Sockets.TcpClient();
            try {
                await tcpClient.ConnectAsync(endPoint);
                tcpClient.Close();
                return true;
            } finally {
                if (tcpClient != null) {
                    ((global::System.IDisposable)tcpClient).Dispose();
                }
            }
        } catch (global::System.Net.Sockets.SocketException) {
            return false;
        } catch (global::System.Exception) {
            // Failures other than SocketException also yield false.
            return false;
        }
    }
}
