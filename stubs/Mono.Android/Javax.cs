// Stand-in for Mono.Android's Javax.Net and Javax.Net.Ssl: factories make unconnected SSLSockets that keep their enabled protocols (before API 20 only SSLv3 and TLSv1, as on those devices).
using Java.Net;

namespace Javax.Net
{
    public abstract partial class SocketFactory : Java.Lang.Object
    {
        public abstract Socket CreateSocket(string host, int port);
        public abstract Socket CreateSocket(string host, int port, InetAddress localHost, int localPort);
        public abstract Socket CreateSocket(InetAddress host, int port);
        public abstract Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort);
    }
}

namespace Javax.Net.Ssl
{
    public abstract partial class SSLSocketFactory : Javax.Net.SocketFactory
    {
        public static SSLSocketFactory Default { get; } = new Factory("TLSv1.2");
        public abstract string[] GetDefaultCipherSuites();
        public abstract string[] GetSupportedCipherSuites();
        public abstract Socket CreateSocket(Socket s, string host, int port, bool autoClose);

        internal class Factory : SSLSocketFactory
        {
            readonly string protocol;
            public Factory(string protocol) => this.protocol = protocol;
            SSLSocket Make(string host, int port) => new SSLSocket(host, port, protocol);
            public override string[] GetDefaultCipherSuites() => new[] { "TLS_AES_128_GCM_SHA256", "TLS_AES_256_GCM_SHA384" };
            public override string[] GetSupportedCipherSuites() => GetDefaultCipherSuites();
            public override Socket CreateSocket(Socket s, string host, int port, bool autoClose) => Make(host, port);
            public override Socket CreateSocket(string host, int port) => Make(host, port);
            public override Socket CreateSocket(string host, int port, InetAddress localHost, int localPort) => Make(host, port);
            public override Socket CreateSocket(InetAddress host, int port) => Make(host.HostAddress, port);
            public override Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort) => Make(address.HostAddress, port);
        }
    }

    public partial class SSLSocket : Socket
    {
        internal SSLSocket(string host, int port, string protocol)
        {
            Host = host;
            Port = port;
            EnabledProtocols = Android.OS.Build.VERSION.SdkInt < (Android.OS.BuildVersionCodes)20 ? new[] { "SSLv3", "TLSv1" } : new[] { protocol };
        }

        public string[] EnabledProtocols { get; private set; }
        public void SetEnabledProtocols(string[] protocols) => EnabledProtocols = protocols;
    }

    public partial class SSLContext : Java.Lang.Object
    {
        string protocol;
        public static SSLContext GetInstance(string protocol) => new SSLContext { protocol = protocol };
        public void Init(object keyManagers, object trustManagers, object random) { }
        public SSLSocketFactory SocketFactory => new SSLSocketFactory.Factory(protocol);
    }
}
