/*
 * Wraps a platform SSLSocketFactory so every socket it creates has only TLS 1.2 enabled. Each
 * CreateSocket overload delegates to the wrapped factory and passes the result through Patch,
 * while cipher suite queries are forwarded unchanged. HttpCall installs it on older Android
 * versions.
 */
using Java.Net;
using Javax.Net;
using Javax.Net.Ssl;

namespace OBRIVIK.MOB.COM.Rest.Helpers
{
    public class Tls12SocketFactory : SSLSocketFactory
    {
        public const string TLS_V_1_2 = "TLSv1.2";
        private readonly SSLSocketFactory socketFactory;

        public Tls12SocketFactory(SSLSocketFactory socketFactory) => this.socketFactory = socketFactory;

        public override string[] GetDefaultCipherSuites() => socketFactory.GetDefaultCipherSuites();

        public override string[] GetSupportedCipherSuites() => socketFactory.GetSupportedCipherSuites();

        public override Socket CreateSocket(Socket s, string host, int port, bool autoClose) => Patch(socketFactory.CreateSocket(s, host, port, autoClose));

        public override Socket CreateSocket(string host, int port) => Patch(socketFactory.CreateSocket(host, port));

        public override Socket CreateSocket(string host, int port, InetAddress localHost, int localPort) => Patch(socketFactory.CreateSocket(host, port, localHost, localPort));

        public override Socket CreateSocket(InetAddress host, int port) => Patch(socketFactory.CreateSocket(host, port));

        public override Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort) => Patch(socketFactory.CreateSocket(address, port, localAddress, localPort));

        private Socket Patch(Socket socket)
        {
            // Sockets that are not SSL sockets are returned unchanged.
            if (socket is SSLSocket sslSocket)
            {
                sslSocket.SetEnabledProtocols(new string[] { TLS_V_1_2 });
            }

            return socket;
        }
    }
}
