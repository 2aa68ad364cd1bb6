// Stand-in for Mono.Android's Javax.Net and Javax.Net.Ssl: factories make unconnected SSLSockets for a host and port (the overloads nothing calls throw) that keep their enabled protocols (before API 20 only SSLv3 and TLSv1, as on those devices).
using System;
using Java.Net;

namespace Javax.Net
{
    public abstract partial class SocketFactory : Java.Lang.Object
    {
        public abstract Socket CreateSocket(string host, int port);
        public virtual Socket CreateSocket(string host, int port, InetAddress localHost, int localPort) => throw new NotSupportedException();
        public virtual Socket CreateSocket(InetAddress host, int port) => throw new NotSupportedException();
        public virtual Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort) => throw new NotSupportedException();
    }
}

namespace Javax.Net.Ssl
{
    public abstract partial class SSLSocketFactory : Javax.Net.SocketFactory
    {
        public virtual string[] GetDefaultCipherSuites() => throw new NotSupportedException();
        public virtual string[] GetSupportedCipherSuites() => throw new NotSupportedException();
        public virtual Socket CreateSocket(Socket s, string host, int port, bool autoClose) => throw new NotSupportedException();

        internal class Factory : SSLSocketFactory
        {
            readonly string protocol;
            public Factory(string protocol) => this.protocol = protocol;
            /// <summary>
            /// The socket returned here is never connected, while Android's createSocket(host,
            /// port) opens a connection to that host.
            /// </summary>
            public override Socket CreateSocket(string host, int port) => new SSLSocket(host, port, protocol);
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
        /// <summary>
        /// All arguments are ignored, while Android's init installs the given key and trust
        /// managers.
        /// </summary>
        public void Init(object keyManagers, object trustManagers, object random) { }
        public SSLSocketFactory SocketFactory => new SSLSocketFactory.Factory(protocol);
    }
}
